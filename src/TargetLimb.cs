/// <summary>
/// Target limbs; Any is an alias of Max, so both equal four.
/// </summary>
[System.Serializable]
public enum TargetLimb
{
    Head,
    Heart,
    Stomach,
    Underneath,
    Max,
    Any = Max
}
