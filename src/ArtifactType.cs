/// <summary>
/// Four artifact kinds, numbered by position with Common at zero.
/// </summary>
[System.Serializable]
public enum ArtifactType
{
    Common,
    AvailableRare,
    PurchesedRare,
    Epic
}
