/// <summary>
/// Serialized by ordinal; Public is zero, so it is the default.
/// </summary>
[System.Serializable]
public enum ServerChoice
{
    Public,
    Klaus,
    Local,
    Test
}
