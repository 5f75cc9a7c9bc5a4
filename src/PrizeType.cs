/// <summary>
/// Six prize kinds; None is last at five, so the default is FirstPrize.
/// </summary>
[System.Serializable]
public enum PrizeType
{
    FirstPrize,
    SecondPrize,
    TopTenPrize,
    NormalPrize,
    NoPrize,
    None
}
