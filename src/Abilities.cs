/// <summary>
/// Six abilities with explicit values zero to five, so reordering members keeps their numbers.
/// </summary>
public enum Abilities
{
    GanjGharoon = 0,
    GhoreshGhoolAsa = 1,
    Kamandaran = 2,
    NooreIzadi = 3,
    RadAsa = 4,
    TireGeran = 5
}
