/*
 * Ability that for its duration sets Arash's TirGeranChance to (3 * Level + 14) percent, with the
 * effect shown. Level 2 gives 0.20. The chance returns to 0 when the duration ends.
 */
using System.Collections;
using UnityEngine;

public class TireGeran : Ability
{
    public TireGeran()
        : base(Abilities.TireGeran)
    {

    }

    protected override BonusCategory FireDurationCategory
    {
        get { return BonusCategory.ArtifactTireGeranDuration; }
    }

    protected override BonusCategory ChargingCategory
    {
        get { return BonusCategory.ArtifactTireGeranCharging; }
    }

    protected sealed override IEnumerator ExecuteAbility(float duration)
    {
        Singleton<SoundManager>.Instance.PlayArashDLG(2);
        Singleton<Arash>.Instance.TirGeranChance = (3 * Level + 14) * 0.01f;
        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.TireGeran, true);
        yield return new WaitForSeconds(duration);
        Singleton<Arash>.Instance.TirGeranChance = 0;
        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.TireGeran, false);
    }

} // EOF TireGeran class
