/// <summary>
/// Six cosmetic kinds, plus three cosmetic states from Locked through Equipped.
/// </summary>
public enum CosmeticType
{
    Kaman,
    Kolah,
    Lebas,
    MochBand,
    HaleNoor,
    RadeTir
}

public enum CosmeticState
{
    Locked,
    Unlocked,
    Equipped
}
