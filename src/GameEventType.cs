/// <summary>
/// Keys that EventTracker listeners subscribe under; PostUpdate is sent after each frame's Updates.
/// </summary>
public enum GameEventType
{
    PostUpdate,
    Death,
    Movement
}
