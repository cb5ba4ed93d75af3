/// <summary>
/// Receives the game events it subscribed to through the EventTracker.
/// </summary>
public interface EventListener
{
    void Notify(GameEvent e);
}
