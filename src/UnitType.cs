/// <summary>
/// Names each unit's side; EmpCheck compares sides to ignore friendly EMPs.
/// </summary>
public enum UnitType
{
    Player,
    Enemy,
    Neutral,
    Environment,
    Unknown
}
