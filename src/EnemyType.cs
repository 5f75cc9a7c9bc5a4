/// <summary>
/// Three enemy kinds, with Enemy at zero as the default.
/// </summary>
public enum EnemyType
{
    Enemy,
    Boss,
    GoldChest
}
