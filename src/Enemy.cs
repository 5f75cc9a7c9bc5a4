/*
 * Runs one pooled enemy from spawn to death. WakeUp resets its health, scale, speed and navigation
 * and registers it with EnemyManager. Update and ChangeState then move it between rushing the
 * target, fighting a hero, hitting the door and dying. TakeDamage decides a kill from the attack's
 * killing-blow flag, not from HP reaching zero. Die pays the reward, fires OnKilled, plays out the
 * corpse and parks the object; mDeathActionsCompleted and mForceQuickDeath let a later WakeUp cut
 * that coroutine short when the pool reuses the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
	public Animator Anim;
	public Vector3 NormalSize;
	public float NormalSpeed;
	public Movement MovementType;
	public GameObject AllHealthBar;
	public float Multiplier;
	public Transform[] BodyParts;
	public GameObject HealthBar;
	public TextMesh HealthBarNum;
	public NavMeshAgent Nav;
	public BossProperty BossProperties;

	private bool mForceQuickDeath;
	private Hero mHeroTarget;
	private float mHeroAttackStartTime;
	private ActionState mState;
	private AudioSource mAudioSource;
	private double mTotalHP;
	private double mHP;
	private Currency mKillReward = Currency.CoinSack(0);
	/// <summary>
	/// Starts true so a never-killed enemy wakes without waiting; Die clears it and sets it back
	/// only as its last step.
	/// </summary>
	private bool mDeathActionsCompleted = true;

	public delegate void KillCallBack(Enemy enemy);

	public event KillCallBack OnKilled;

	public Currency KillReward
	{
		get { return mKillReward; }
		set { mKillReward = value; }
	}

	public double TotalHP { get { return mTotalHP; } }

	public double HP { get { return mHP; } }

	public int IndexInPool { get; set; }

	private enum ActionState
	{
		Rush,
		AttackHero,
		AttackDoor,
		Dead
	}

	void Update()
	{
		if (mState == ActionState.AttackHero)
		{
			var goalRotation = Quaternion.LookRotation(mHeroTarget.transform.position - transform.position);
			// The slerp weight grows from 0 to 1 over the first second of the fight, e.g. 0.5 s in
			// it closes half the gap each frame; after that the rotation snaps to the hero.
			float t = Mathf.Min(Time.time - mHeroAttackStartTime, 1);
			transform.rotation = Quaternion.Slerp(transform.rotation, goalRotation, t);
		}
		else if (mState != ActionState.Dead)
		{
			// Once x is below the border this runs every frame, so ChangeState(AttackDoor) is
			// repeated while the enemy stays there.
			if (transform.position.x < EnemyManager.Instance.AttackBorderX)
			{
				ChangeState(ActionState.AttackDoor);
				GameManager.Instance.DoorUnderAttack = true;
			}
		}
	}

	public IEnumerator WakeUp(double totalHP, double killReward, double hp, Vector3 position)
	{
		// Makes a still-running Die coroutine end its waits early, then blocks until it has parked
		// the object, so Die cannot undo the reset below.
		if (!mDeathActionsCompleted)
		{
			mForceQuickDeath = true;
			while (!mDeathActionsCompleted)
			{
				yield return new WaitForEndOfFrame();
			}
			mForceQuickDeath = false;
		}

		mAudioSource = GetComponent<AudioSource>();
		mTotalHP = totalHP;
		mHP = hp;
		// The bar shrinks along z by the HP fraction, e.g. 50 of 200 HP gives 0.25.
		HealthBar.transform.localScale = new Vector3(1, 1, (float)(mHP / mTotalHP));
		mKillReward.Coins = killReward;
		HealthBarNum.text = mHP.ToString();
		gameObject.SetActive(true);
		transform.position = position;
		bool isBoss = GameManager.CurrentWave.IsBossWave();
		AllHealthBar.SetActive(mHealthBarVisible);
		Nav.enabled = true;
		Nav.avoidancePriority = isBoss ? 0 : 50;
		transform.localScale = isBoss ? BossProperties.BossScale : NormalSize;
		// Boss speed is scaled by BossTime over the artifact-extended FinalBossTime, e.g. 30 over
		// 45 gives about 0.67.
		float speedReduction = (float)EnemyManager.Instance.BossTime / (float)EnemyManager.Instance.FinalBossTime;

		Nav.speed = isBoss ? BossProperties.Speed * speedReduction : NormalSpeed;
		Anim.applyRootMotion = !isBoss;

		// Registration comes last because AddEnemy seeds the target reserve from HP, which must
		// already hold the new value.
		ChangeState(ActionState.Rush);
		EnemyManager.AddEnemy(this);
	}


	/// <summary>
	/// Rush re-enables the agent and heads for EnemyManager's Target, Dead stops the agent, and
	/// both attack states stop running and root motion. AttackHero also stops the agent and records
	/// when the turn toward the hero began.
	/// </summary>
	private void ChangeState(ActionState newState)
	{
		mState = newState;
		if (mState == ActionState.Rush)
		{
			bool isBoss = GameManager.CurrentWave.IsBossWave();
			Anim.SetBool("Run", !isBoss);
			Anim.applyRootMotion = !isBoss;

			Nav.enabled = true;
			Nav.SetDestination(EnemyManager.Instance.Target.position);

			gameObject.transform.LookAt(EnemyManager.Instance.Target.position);
		}
		else if (mState == ActionState.Dead)
		{
			Nav.enabled = false;
			Anim.SetBool("Attack", false);
			Anim.SetTrigger("Die");
		}
		else
		{
			Anim.SetBool("Run", false);
			Anim.SetBool("Attack", true);
			Anim.applyRootMotion = false;

			if (mState == ActionState.AttackHero)
			{
				Nav.enabled = false;
				mHeroAttackStartTime = Time.time;
			}
			else
			{
				gameObject.transform.eulerAngles = new Vector3(0, -90, 0);
			}
		}
	}

	public void FightWithHero(Hero hero)
	{
		mHeroTarget = hero;
		ChangeState(ActionState.AttackHero);
	}

	/// <summary>
	/// Ignored once dead; an enemy already at 0 HP dies at once. If HP still equals the total after
	/// the hit, the bar is not updated. Other hits play a hit animation and sound, except on boss
	/// waves.
	/// </summary>
	public void TakeDamage(Attack attack)
	{
		if (mState == ActionState.Dead)
		{
			return;
		}

		if (mHP == 0)
		{
			StartCoroutine(Die(attack.Limb));
			return;
		}

		mHP = Math.Max(mHP - attack.ActualDamage, 0);

		if (mHP == mTotalHP)
		{
			return;
		}

		HealthBar.transform.localScale = new Vector3(1, 1, (float)(mHP / mTotalHP));
		HealthBarNum.text = mHP.ToString();

		if (attack.IsKillingBlow)
		{
			StartCoroutine(Die(attack.Limb));
		}
		else if (!(mHP == mTotalHP || GameManager.CurrentWave.IsBossWave()))
		{
			Anim.SetTrigger("Hittriger");
			// Heart and Underneath select hit animation 3 and Stomach 2; other limbs keep the
			// previous value.
			if (attack.Limb == TargetLimb.Heart || attack.Limb == TargetLimb.Underneath)
			{
				Anim.SetInteger("Hit", 3);
			}
			if (attack.Limb == TargetLimb.Stomach)
			{
				Anim.SetInteger("Hit", 2);
			}
			mAudioSource.PlayOneShot(SoundManager.Instance.EnemyHitEffect[UnityEngine.Random.Range(0, SoundManager.Instance.EnemyHitEffect.Length)]);
		}
	}

	/// <summary>
	/// Leaves without dying: cancels attacks still flying at the enemy, pays no reward and drops
	/// OnKilled listeners without calling them.
	/// </summary>
	public void Eliminate()
	{
		gameObject.SetActive(false);
		transform.position = EnemyManager.Instance.SleepPosition.position;
		EnemyManager.RemoveEnemy(this, true);
		OnKilled = null;
	}

	private IEnumerator Die(TargetLimb limb)
	{
		mDeathActionsCompleted = false;
		ChangeState(ActionState.Dead);
		Player.AddCoin(KillReward, BodyParts[0], true);
		// Integer Random.Range excludes the max, so Head picks death 1-3, Stomach 4-8 and Heart or
		// Underneath 9-12; other limbs keep the old value.
		if (limb == TargetLimb.Head)
		{
			Anim.SetInteger("Death", UnityEngine.Random.Range(1, 4));
		}
		else if (limb == TargetLimb.Heart || limb == TargetLimb.Underneath)
		{
			Anim.SetInteger("Death", UnityEngine.Random.Range(9, 13));
		}
		else if (limb == TargetLimb.Stomach)
		{
			Anim.SetInteger("Death", UnityEngine.Random.Range(4, 9));
		}

		mAudioSource.PlayOneShot(SoundManager.Instance.EnemyDieEffect[UnityEngine.Random.Range(0, SoundManager.Instance.EnemyDieEffect.Length)]);
		
		// In-flight attacks are not cancelled; when they land, RegisterAttackHit finds no target
		// entry and skips them.
		EnemyManager.RemoveEnemy(this, false);

		// The event is cleared before it is invoked, so listeners run at most once per death.
		var killCallBack = OnKilled;
		OnKilled = null;
		if (killCallBack != null)
		{
			killCallBack(this);
		}

		if (MovementType == Movement.Arial)
		{
			var clips = Anim.runtimeAnimatorController.animationClips;
			var deathClip = clips.FirstOrDefault(clip => clip.name == "Drogon_fly death");
			float duration = deathClip.length;
			float startY = transform.position.y;
			float startTime = Time.time;

			while (!mForceQuickDeath && (Time.time - startTime < duration))
			{
				var target = transform.position;
				// Flying enemies fall linearly from their start height to y = 0 over the death
				// clip, e.g. half height at half the clip.
				target.y = startY - ((Time.time - startTime) / duration * startY);
				transform.position = target;
				yield return new WaitForEndOfFrame();
			}
		}

		float corpseStartTime = Time.time;
		// The corpse lies for 6 seconds, then sinks 0.01 units per frame for 5 seconds, so the
		// depth depends on frame rate.
		while (!mForceQuickDeath && (Time.time - corpseStartTime < 6))
		{
			yield return new WaitForEndOfFrame();
		}

		float sinkStartTime = Time.time;
		while (!mForceQuickDeath && (Time.time - sinkStartTime <= 5))
		{
			transform.Translate(Vector3.down * 0.01f);
			yield return new WaitForEndOfFrame();
		}

		gameObject.SetActive(false);
		transform.position = EnemyManager.Instance.SleepPosition.position;
		mDeathActionsCompleted = true;
	}

	private static bool mHealthBarVisible = false;
	public static bool HealthBarVisible
	{
		set
		{
			mHealthBarVisible = value;
			// Covers registered enemies; WakeUp applies the stored value to ones that spawn later.
			EnemyManager.GetEnemies().ForEach(enemy => enemy.AllHealthBar.SetActive(value));
		}

		get { return mHealthBarVisible; }
	}
}
