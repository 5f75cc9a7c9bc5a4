/// <summary>
/// Three shake strengths, with Soft at zero as the default.
/// </summary>
public enum ShakeType
{
    Soft,
    Hard,
    VeryHard
}
