/*
 * An instant perk with no duration that drops one chest worth 1700 times the current wave's stage
 * reward, so deactivation has nothing to undo.
 */
using System.Collections;
public class MoneyRainPerk : Perk
{
    public MoneyRainPerk() : base(Perks.MoneyRain)
    {
    }

    protected sealed override IEnumerator Activate()
    {
        ChestManager.DropChest(GameManager.CurrentWave.StageReward * 1700);
        yield break;
    }

    protected sealed override void DeActivate()
    {

    }
}
