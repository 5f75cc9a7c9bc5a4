using UnityEngine;
using System.Collections;

/// <summary>
/// This abilitys is for user, not enemy
/// Enemy does not have chance to acess such data but the user simultaneously
/// </summary>
public class GhoreshGhoolAsa: Ability
{
    public GhoreshGhoolAsa() : base(Abilities.GhoreshGhoolAsa)
    {
    }

    protected override BonusCategory FireDurationCategory
    {
        get { return BonusCategory.ArtifactGhoreshGhoolAsaDuration; }
    }

    protected override BonusCategory ChargingCategory
    {
        get { return BonusCategory.ArtifactGhoreshGhoolAsaCharging; }
    }

    protected sealed override IEnumerator ExecuteAbility(float duration)
    {
        Singleton<SoundManager>.Instance.PlayArashDLG(3);
        // The factor is 1.0 at level 1 and rises by 1.0 per level, so level 3 gives 3.0. It is set
        // to 0 after the scaled-time wait.
        Hero.GhoreshGhoulAsaFactor = (100 + (Level - 1) * 100) * 0.01f;
        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.GhoreshGhoolAsa, true);

        yield return new WaitForSeconds(duration);
        Hero.GhoreshGhoulAsaFactor = 0;
        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.GhoreshGhoolAsa, false);
    }
}
