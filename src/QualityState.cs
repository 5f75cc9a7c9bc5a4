/// <summary>
/// Index of the quality levels in the project's quality settings, lowest first.
/// </summary>
public enum QualityState
{
    Low,
    Medium,
    High
}
