using System.Collections;
using UnityEngine;

/// <summary>
/// Places the player and the enemies at their spawns when the map is ready, and brings dead units
/// back at their side's spawn after respawnTime.
/// </summary>
public class SpawnController : SingletonBehavior<SpawnController>, EventListener
{
    public GameObject playerPrefab;
    public GameObject enemyPrefab;
    public float respawnTime;

    private Vector3 playerSpawn;
    private Vector3 enemySpawn;

    void Start()
    {
        SingletonBehavior<EventTracker>.Instance.Subscribe(this, GameEventType.Death);
    }

    public void SetPlayerSpawn(Vector3 position)
    {
        playerSpawn = position;
    }

    public void SetEnemySpawn(Vector3 position)
    {
        enemySpawn = position;
    }

    public void InitialSpawn()
    {
        GameObject player = Instantiate(playerPrefab, playerSpawn, Quaternion.identity) as GameObject;
        Camera.main.GetComponent<CameraFollow>().SetTarget(player.transform, true);

        int enemyCount = SingletonBehavior<GameController>.Instance.logic.enemyCount;
        for (int i = 0; i < enemyCount; i++)
        {
            GameObject enemy = Instantiate(enemyPrefab, enemySpawn, Quaternion.identity) as GameObject;
            // Set before the enemy's Start, which registers it with the BehaviorController by id.
            enemy.GetComponent<EnemyBase>().EnemyId = i;
        }
    }

    private IEnumerator Respawn(UnitBase unit)
    {
        yield return new WaitForSeconds(respawnTime);
        unit.Respawn(unit.type == UnitType.Player ? playerSpawn : enemySpawn);
    }

    #region EventListener Implementation

    /// <summary>
    /// Subscribed only to Death events.
    /// </summary>
    public void Notify(GameEvent e)
    {
        StartCoroutine(Respawn(((DeathEvent)e).unit));
    }

    #endregion
}
