/// <summary>
/// Names the three abilities; each ability component's ability field holds one.
/// </summary>
public enum AbilityList
{
    Decoy,
    EMP,
    Invis
}
