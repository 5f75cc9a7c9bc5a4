/// <summary>
/// Three sound levels, from High at zero to Off at two.
/// </summary>
[System.Serializable]
public enum SoundVolume
{
    High, low, Off
}
