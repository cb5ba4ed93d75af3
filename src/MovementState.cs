/// <summary>
/// The gait an enemy behaviour passes through Go to its EnemyBase.
/// </summary>
public enum MovementState
{
    Resting,
    Walking,
    Running,
    Crawling
}
