/// <summary>
/// Three gift states; Claimed is zero, so the default is Claimed.
/// </summary>
[System.Serializable]
public enum GiftState
{
    Claimed,
    Selected, Uncailmed
}
