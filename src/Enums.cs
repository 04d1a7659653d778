/// <summary>
/// Defines a two-value scroll axis and a two-value mobile platform choice.
/// </summary>
public enum ScrollDirection
{
    Horizontal = 0,
    Vertical = 1,
}

public enum GamePlatform
{
    ANDROID,
    IOS
}
