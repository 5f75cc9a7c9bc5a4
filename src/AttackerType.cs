/// <summary>
/// Three attacker categories, with Arash at zero as the default.
/// </summary>
public enum AttackerType
{
    Arash,
    Hero,
    Spell
}
