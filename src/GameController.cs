using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a game: the clock, pausing, the objectives the map places, and the end when time runs out
/// or one side holds every objective.
/// </summary>
public class GameController : SingletonBehavior<GameController>
{
    public GameLogic logic;
    public GameObject pauseDisplay;
    /// <summary>
    /// Seconds between the end message and loading the replay screen.
    /// </summary>
    public float endDelay;

    private float gameTimer;
    private bool gameOver;
    private bool playerDead;
    private int objectiveCount;

    /// <summary>
    /// Seconds left; below 0 when the game has no time limit.
    /// </summary>
    public float GameTimer
    {
        get { return gameTimer; }
    }

    public bool GameOver
    {
        get { return gameOver; }
    }

    void Start()
    {
        // The time scale outlives scenes, so a game left from the pause menu would start frozen.
        Time.timeScale = 1;
        gameTimer = logic.gameLength > 0 ? logic.gameLength : -1;
    }

    void Update()
    {
        if (gameOver)
        {
            return;
        }

        if (Input.GetButtonDown("Cancel"))
        {
            Time.timeScale = 0;
            pauseDisplay.SetActive(true);
        }

        bool timeUp = false;
        if (gameTimer > 0)
        {
            gameTimer -= Time.deltaTime;
            if (gameTimer <= 0)
            {
                // Held at 0, since a negative timer would read as no limit.
                gameTimer = 0;
                timeUp = true;
            }
        }

        if (timeUp || logic.IsDecided())
        {
            EndGame(timeUp);
        }
    }

    public bool PlayerDead()
    {
        return playerDead;
    }

    public void SetPlayerDead(bool dead)
    {
        playerDead = dead;
    }

    public void Unpause()
    {
        Time.timeScale = 1;
        pauseDisplay.SetActive(false);
    }

    public int[] ObjectiveCounts()
    {
        return logic.ObjectiveCounts();
    }

    public GameObject[] ObjectivePrefabs()
    {
        return logic.ObjectivePrefabs();
    }

    public void AddObjective(GameObjective objective)
    {
        // Indices follow placement order; CoreUI shows the objective at the same index.
        objective.Index = objectiveCount++;
        logic.AddObjective(objective);
    }

    private void EndGame(bool timeUp)
    {
        gameOver = true;
        SingletonBehavior<BehaviorController>.Instance.EndGame();

        BehaviorAttributes.gameNumber++;
        if (BehaviorAttributes.nextBehavior == BehaviorAttributes.firstBehavior)
        {
            BehaviorAttributes.firstGamesPlayed++;
        }

        string message = timeUp ? "Time's up! " : "";
        switch (logic.WinningTeam)
        {
            case UnitType.Player:
                message += "You win!";
                break;
            case UnitType.Enemy:
                message += "The enemy wins!";
                break;
            default:
                message += "It's a draw!";
                break;
        }
        SingletonBehavior<MainUI>.Instance.UpdateMessage(message);

        StartCoroutine(LoadReplayScreen());
    }

    private IEnumerator LoadReplayScreen()
    {
        yield return new WaitForSeconds(endDelay);
        SceneManager.LoadScene("userTestingReplayScreen");
    }
}
