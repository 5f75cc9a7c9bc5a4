/// <summary>
/// Three music levels, from High at zero to Off at two.
/// </summary>
[System.Serializable]
public enum MusicVolume
{
    High,
    low,
    Off
}
