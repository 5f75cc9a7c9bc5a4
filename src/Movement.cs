/// <summary>
/// Unknown is last, so an unset field defaults to Grounded.
/// </summary>
public enum Movement
{
    /// <summary>
    /// An entity on the ground
    /// </summary>
    Grounded,
    /// <summary>
    /// An entity in the air
    /// </summary>
    Arial,
    /// <summary>
    /// An unknown movement type
    /// </summary>
    Unknown
}
