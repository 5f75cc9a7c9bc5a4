/// <summary>
/// Drops treasure chests: a chest's worth comes down as coins, picked up at once.
/// </summary>
public static class ChestManager
{
    public static void DropChest(double worth)
    {
        Player.AddCoin(Currency.CoinSack(worth), null, true);
    }
}
