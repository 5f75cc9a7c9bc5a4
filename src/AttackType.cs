/// <summary>
/// Three attack styles, with Range at zero as the default.
/// </summary>
[System.Serializable]
public enum AttackType
{
    Range,
    Melee,
    Underneath
}
