/// <summary>
/// Something that happened in the game, handed by the EventTracker to the listeners of its type.
/// </summary>
public class GameEvent
{
    public GameEventType type;

    public GameEvent(GameEventType type)
    {
        this.type = type;
    }
}
