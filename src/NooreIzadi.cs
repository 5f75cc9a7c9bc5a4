/*
 * While firing, sets Arash's NoorIzadiBonus from the level, and the setter rebuilds Arash's cached
 * damage; after the scaled-time wait, setting it to 0 rebuilds the damage again.
 */
using UnityEngine;

class NooreIzadi : Ability
{
    public NooreIzadi() : base(Abilities.NooreIzadi)
    {
    }

    protected override BonusCategory FireDurationCategory
    {
        get { return BonusCategory.ArtifactNoorIzadiDuration; }
    }

    protected override BonusCategory ChargingCategory
    {
        get { return BonusCategory.ArtifactNoorIzadiCharging; }
    }

    protected sealed override System.Collections.IEnumerator ExecuteAbility(float duration)
    {
        Singleton<SoundManager>.Instance.PlayArashDLG(4);

        // Example: level 1 gives (30 + 40) * 0.01 = 0.7, which multiplies Arash's damage by 1.7.
        Singleton<Arash>.Instance.NoorIzadiBonus = (30 * Level + 40) * 0.01f;

        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.NooreIzadi, true);

        yield return new WaitForSeconds(duration);
        Singleton<Arash>.Instance.NoorIzadiBonus = 0;

        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.NooreIzadi, false);
    }
}
