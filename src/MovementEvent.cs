using UnityEngine;

/// <summary>
/// A unit applied a movement this physics step.
/// </summary>
public class MovementEvent : GameEvent
{
    public Vector3 movement;
    public UnitBase unit;

    public MovementEvent(Vector3 movement, UnitBase unit)
        : base(GameEventType.Movement)
    {
        this.movement = movement;
        this.unit = unit;
    }
}
