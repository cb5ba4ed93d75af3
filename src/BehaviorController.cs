/*
 * Builds one learner per scene and hands it this controller so it can answer through Notify. The
 * learner's type comes from BehaviorAttributes.nextBehavior, or StationaryLearner when that is
 * null. Enemies register by id and get a starting BehaviorSet from the learner, then receive
 * replacements whenever the learner calls Notify. Update forwards a timeout to the learner on a
 * fixed schedule.
 */
using UnityEngine;

public class BehaviorController : SingletonBehavior<BehaviorController>, BehaviorListener {

    const float timeoutInterval = 30f;

    EnemyBase[] enemies;
    Learner learner;
    float nextTimeout = timeoutInterval;


    public void RegisterEnemy(EnemyBase enemy, EnemyState state) {
        int id = enemy.EnemyId;
        // The id indexes an array sized to the logic's enemyCount, so ids must run from 0 to
        // enemyCount - 1.
        enemies[id] = enemy;
        BehaviorSet set = learner.InitializeBehavior(id, state);
        enemy.ChangeBehaviorSet(set);
    }

    public void ResetEnemy(int enemyId) {
        enemies[enemyId].ChangeBehaviorSet(learner.InitializeBehavior(enemyId));
    }

    protected override void Awake() {
        base.Awake();
        enemies = new EnemyBase[GameController.Instance.logic.enemyCount];
        System.Type learnerType;
        if(BehaviorAttributes.nextBehavior == null) {
            learnerType = System.Type.GetType(LearnerType.StationaryLearner);
        }
        else {
            learnerType = System.Type.GetType(BehaviorAttributes.nextBehavior);
        }
        learner = (Learner)System.Activator.CreateInstance(learnerType, new object[] { this });
        Debug.Log("This game uses " + learner.GetType());
    }

    void Start () {
        learner.OnStart();
	}

    void Update() {
        // Every timeoutInterval seconds the learner may pick new sets.
        if (Time.timeSinceLevelLoad >= nextTimeout) {
            // Adding to the previous deadline keeps timeouts at 30, 60 and 90 seconds instead of
            // drifting with frame timing.
            nextTimeout += timeoutInterval;
            learner.Timeout();
        }
    }

    public void EndGame() {
        learner.EndGame();
    }

    public void Notify(BehaviorSet behaviorSet, int id) {
        enemies[id].ChangeBehaviorSet(behaviorSet);
    }

   
}
