/// <summary>
/// A unit died; it stays in the scene until it respawns.
/// </summary>
public class DeathEvent : GameEvent
{
    public UnitBase unit;

    public DeathEvent(UnitBase unit)
        : base(GameEventType.Death)
    {
        this.unit = unit;
    }
}
