/*
 * While firing, sets Arash's per-tap coin bonus from the level, then clears it and the effect
 * after the duration. The wait uses scaled game time.
 */
using UnityEngine;
using System.Collections;

class GanjeGharoon : Ability
{
    public GanjeGharoon() : base(Abilities.GanjGharoon)
    {
    }

    protected override BonusCategory FireDurationCategory
    {
        get { return BonusCategory.ArtifactGanjeGharoonDuration; }
    }

    protected override BonusCategory ChargingCategory
    {
        get { return BonusCategory.ArtifactGanjeGharoonCharging; }
    }

    protected sealed override IEnumerator ExecuteAbility(float duration)
    {
        Singleton<SoundManager>.Instance.PlayArashDLG(5);
        // Example: level 2 gives (10 + 10) * 0.01 = 0.2, which is 20 percent of each target's
        // TotalHP per valid tap.
        Singleton<Arash>.Instance.GanjGharoonTapBonus = (5 * Level + 10) * 0.01f;

        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.GanjGharoon, true);

        yield return new WaitForSeconds(duration);
        Singleton<Arash>.Instance.GanjGharoonTapBonus = 0;

        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.GanjGharoon, false);
    }
}
