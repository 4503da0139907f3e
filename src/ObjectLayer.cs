/// <summary>
/// The engine layers that the game puts objects on, by number.
/// </summary>
public enum ObjectLayer
{
    /// <summary>The engine's built-in UI layer, drawn by the UI camera.</summary>
    UI = 5,
}
