using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a scene through the host's builders and drives it with the host's input commands.
/// </summary>
static class Play
{
    public static void Load(string scene, int seed = 5, string learner = null)
    {
        BehaviorAttributes.firstBehavior = learner;
        BehaviorAttributes.nextBehavior = learner;
        BehaviorAttributes.gameNumber = 0;
        BehaviorAttributes.firstGamesPlayed = 0;
        Engine.Reset();
        Scenes.RegisterAll(seed);
        Engine.LoadScene(scene);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    /// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
    public static string Log(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Do(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// The generated scene after its first frame, with only the enemies of the given ids in play
    /// (all of them when none is given).
    /// </summary>
    public const int NoEnemies = -1;

    public static PlayerBase Game(int seed = 5, string learner = null, params int[] enemies)
    {
        Load("generated", seed, learner);
        Do("frames 1");
        foreach (GameObject enemy in Utils.Enemies())
        {
            if (enemies.Length > 0 && Array.IndexOf(enemies, enemy.GetComponent<EnemyBase>().EnemyId) < 0)
            {
                enemy.SetActive(false);
            }
        }
        return Utils.Player().GetComponent<PlayerBase>();
    }

    public static EnemyBase Enemy(int id)
    {
        foreach (GameObject enemy in Utils.Enemies())
        {
            if (enemy.GetComponent<EnemyBase>().EnemyId == id)
            {
                return enemy.GetComponent<EnemyBase>();
            }
        }
        return null;
    }
}
