/*
 * Ability that flies a Simorgh across the screen. After a 2-second delay it deals one pool of
 * damage, 70 * (1 + Level) * Arash's damage, to the enemies in turn. Each hit's actual damage is
 * subtracted from the pool, and the ability waits 8 more seconds before muting the audio.
 */
using System.Collections;
using UnityEngine;

public class RadAsa : Ability
{
    public GameObject Simorgh;
    public Animator FadeAnimator;
    private Animator mAnimator;
    private AudioSource mAudioSource;

    public RadAsa()
        : base(Abilities.RadAsa)
    {

    }

    protected override BonusCategory FireDurationCategory
    {
        get { return BonusCategory.ArtifactRadAsaDuration; }
    }

    protected override BonusCategory ChargingCategory
    {
        get { return BonusCategory.ArtifactRadAsaCharging; }
    }

    protected sealed override IEnumerator ExecuteAbility(float duration)
    {

        Singleton<SoundManager>.Instance.PlayArashDLG(0);
        double dmg = 70 * (1 + Level) * Singleton<Arash>.Instance.Damage;
        mAudioSource.enabled = true;
        mAnimator.SetTrigger("Fly");
        FadeAnimator.SetTrigger("Fly");
        Singleton<GameManager>.Instance.CameraSahake.SimorghFly();
        yield return new WaitForSeconds(2f);
        int cnt = EnemyManager.Count;
        for (int i = 0; i < cnt; i++)
        {
            var atk = Singleton<EnemyManager>.Instance.Attack(Singleton<Arash>.Instance, dmg, TargetLimb.Max, EnemyManager.GetEnemy(i));
            Singleton<EnemyManager>.Instance.RegisterAttackHit(atk);

            if (atk.IsKillingBlow)
            {
                // After a killing blow, the count and index step back, on the basis that the
                // killed enemy leaves the list and the next enemy moves into index i.
                --cnt;
                --i;
            }

            dmg -= atk.ActualDamage;
            // The loop ends early only when the pool reaches exactly zero. Otherwise it visits
            // every enemy.
            if (dmg == 0) break;

        }
        yield return new WaitForSeconds(8f);
        mAudioSource.enabled = false;
    }

    private void Start()
    {
        Simorgh.transform.localPosition = new Vector3(-63.1f, -5.6f, -0.5f);
        mAudioSource = Simorgh.GetComponent<AudioSource>();
        mAnimator = Simorgh.GetComponent<Animator>();
    }
} // EOF RadAsa class
