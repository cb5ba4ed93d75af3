/// <summary>
/// The kinds a map cell can be, including the Unset kind.
/// </summary>
public enum CellType
{
    Empty,
    Wall,
    OuterWall,
    OutOfBounds,
    Unset
}
