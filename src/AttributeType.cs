/// <summary>
/// Names the three axes of the Attributes: exploring, objectives and aggression.
/// </summary>
public enum AttributeType
{
    Exploration,
    Objectiveness,
    Aggressiveness
}
