/*
 * While firing, attacks repeatedly with Arash's current cached damage at ShotsPerSecond, shooting
 * a bullet for each valid attack, until the duration has passed. It measures time with unscaled
 * clocks and real-time waits, so the time scale does not stretch or shrink the burst. It acts as
 * its own IAttacker of type Spell.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Enemy can not have the chance to acess such data. used by only user.
/// </summary>
public class Kamandaran : Ability, IAttacker
{
    private BulletPool mBulletPool;

    public Kamandaran() : base(Abilities.Kamandaran)
    {
    }

    protected override BonusCategory FireDurationCategory
    {
        get { return BonusCategory.ArtifactKamandaranDuration; }
    }

    protected override BonusCategory ChargingCategory
    {
        get { return BonusCategory.ArtifactKamandaranCharging; }
    }

    /// <summary>
    /// Example: level 2 gives 10 shots per second, a 0.1-second interval.
    /// </summary>
    public int ShotsPerSecond { get { return Level * 3 + 4; } }

    private void Start()
    {
        mBulletPool = gameObject.GetComponentInChildren<BulletPool>();
    }

    protected sealed override IEnumerator ExecuteAbility(float duration)
    {
        Singleton<SoundManager>.Instance.PlayArashDLG(1);
        AchievementManager.RecordProgress(AchievementType.UseKamandaranSpell, 1);

        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.Kamandaran, true);

        Attack attack = Attack.Fake;
        float interval = 1f / ShotsPerSecond;
        float firstAttackTime = Time.unscaledTime;
        // The previous attack's enemy is passed back on each attack; the loop ends on elapsed real
        // time, not on a shot count.
        while (Time.unscaledTime - firstAttackTime < duration)
        {
            attack = Singleton<EnemyManager>.Instance.Attack(this, Singleton<Arash>.Instance.Damage, TargetLimb.Max, attack.Enemy);
            if (attack.Valid)
            {
                mBulletPool.ShootOne(attack);
                yield return new WaitForSecondsRealtime(interval);
            }
            else
            {
                // When no valid attack is made, it retries next frame instead of waiting a full
                // interval.
                yield return new WaitForEndOfFrame();
            }
        }

        Singleton<UIManager>.Instance.FxManager.SetAbilityFx(Abilities.Kamandaran, false);
    }

    public AttackType GetAttackType()
    {
        return AttackType.Range;
    }

    public AttackerType GetAttackerType()
    {
        return AttackerType.Spell;
    }
}
