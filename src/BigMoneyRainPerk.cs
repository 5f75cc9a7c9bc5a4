using System.Collections;
public class BigMoneyRainPerk : Perk
{
    public BigMoneyRainPerk() : base(Perks.BigMoneyRain)
    {
    }

    protected sealed override IEnumerator Activate()
    {
        // Drops a chest worth 10000 times the current wave's stage reward, the amount its shop card
        // shows; no duration, so it ends immediately.
        ChestManager.DropChest(GameManager.CurrentWave.StageReward * 1e+4);
        yield break;
    }

    protected sealed override void DeActivate()
    {

    }
}
