/// <summary>
/// Three quality levels, from High at zero to low at two.
/// </summary>
[System.Serializable]
public enum GraphicQuality
{
    High,
    Medium,
    low
}
