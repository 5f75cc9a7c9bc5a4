/// <summary>
/// Three wave kinds, with Normal at zero as the default.
/// </summary>
public enum WaveType
{
    Normal,
    GoldChest,
    Boss
}
