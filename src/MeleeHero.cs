/*
 * Melee hero that walks to its enemy before fighting. Outside Fighting, each frame it re-picks the
 * closest enemy and, from Idle, switches to Tracking, steering a NavMeshAgent toward it until
 * within a squared range. It then enters Fighting, the only state in which the inherited
 * AttackLoop may attack, aimed at that target. Each attack plays a random animation and sound,
 * registers the hit after AttackAnimationDuration, and re-checks the state. A killed target, or
 * one that moved away, sends the hero back to Idle.
 */
using UnityEngine;
using System.Collections;

public class MeleeHero : Hero
{
	#region Local Enums & States
	enum ActionState
	{
		Idle,
		Tracking,
		Fighting,
	}
	ActionState mCurrentState = ActionState.Idle;
	#endregion

	#region Muscles & Audios
	public GameObject AttackVfx;
	public AudioClip[] AttackSound;
	public GameObject HeroCamera;

	AudioSource mAudioSource;
	Animator mAnimator;
	UnityEngine.AI.NavMeshAgent mNavigator;
	#endregion

	#region Action Control
	Enemy mTarget;
	float mAttackStartDistance;
	float mAttackStartTime;
	bool mAttackInProgress;
	bool mTargetKilled = true;
	public float AttackAnimationDuration;
	#endregion

	#region Unity Control Methods
	void Start ()
	{
		this.mAnimator = GetComponent<Animator>();
		this.mAudioSource = GetComponent<AudioSource>();
		this.mNavigator = GetComponent<UnityEngine.AI.NavMeshAgent>();
		// The agent stays off until Tracking enables it.
		this.mNavigator.enabled = false;
		this.ChangeState(ActionState.Idle);
	}
	void TurnTowardsEnemy()
	{
		if (mTarget == null)
		{
			return;
		}

		Vector3 targetPos = mTarget.transform.position;
		// Zeroing height makes the hero turn only around the vertical axis.
		targetPos.y = 0;
		Vector3 myPos = transform.position;
		myPos.y = 0;
		Quaternion finalRotation = Quaternion.LookRotation(targetPos - myPos);

		// t grows from 0 to 1 during the first second of Fighting, so the rotation fully reaches
		// the target direction by then.
		float t = Mathf.Min(Time.time - this.mAttackStartTime, 1f); // animation should be finished in a seconds
		transform.rotation = Quaternion.Slerp(transform.rotation, finalRotation, t);
	}
	void Update ()
	{
		// if we are fighting there is no need to update anything
		// unless there is a need to turn heroes towards enemies
		if (mCurrentState == ActionState.Fighting)
		{
			TurnTowardsEnemy();
			DecideNewAction();
		}
		else if (SelectTarget())
		{
			// we are either idle or go to a new destination
			if (mCurrentState == ActionState.Idle)
				ChangeState(ActionState.Tracking);

			if (mCurrentState == ActionState.Tracking)
			{
				this.mNavigator.SetDestination(mTarget.transform.position);
				CheckHasReachedTarget();
			}
		}
	}
	/// <summary>
	/// Picks the closest enemy by squared distance; it runs every frame while not fighting and
	/// moves the OnKilled subscription from the previous target to the one picked.
	/// </summary>
	bool SelectTarget()
	{
		var enemies = EnemyManager.GetEnemies();
		if (enemies.Count == 0)
		{
			return false;
		}

		float minDistance = (enemies[0].transform.position - this.transform.position).sqrMagnitude;

		// Unsubscribing before re-picking leaves the hero with at most one OnKilled subscription.
		if (mTarget != null)
			mTarget.OnKilled -= Target_OnKilled;
		mTarget = enemies[0];
		for (int i = 1; i < enemies.Count; i++)
		{
			float diffDistance = (enemies[i].transform.position - this.transform.position).sqrMagnitude;
			if (diffDistance < minDistance)
			{
				minDistance = diffDistance;
				mTarget = enemies[i];
			}
		}

		// Selecting any target clears the killed flag, including re-selecting the same enemy.
		this.mTargetKilled = false;
		this.mTarget.OnKilled += Target_OnKilled;

		return true;
	}
	void Target_OnKilled (Enemy enemy)
	{
		this.mTargetKilled = true;
		// Outside Fighting this does nothing, since DecideNewAction acts only while fighting.
		// During a running attack the decision waits for AttackImp's final call after the hit is
		// registered.
		if (this.mCurrentState != ActionState.Fighting)
		DecideNewAction();
		else if (!this.mAttackInProgress)
			DecideNewAction();
	}
	#endregion

	#region Change Of State
	void ChangeState(ActionState newState)
	{
		this.mCurrentState = newState;
		// The Run animation plays only while tracking.
		mAnimator.SetBool("Run", newState == ActionState.Tracking);

		if (AttackVfx != null)
		{
			AttackVfx.SetActive(false);
		}

		if (newState == ActionState.Tracking)
		{
			// If already in range, the check has just switched to Fighting, so the agent is not
			// enabled.
			if (CheckHasReachedTarget()) return;

			this.mNavigator.enabled = true;
			this.mAnimator.applyRootMotion = true;
		}
		else if (newState == ActionState.Fighting)
		{
			this.mAttackStartTime = Time.time;
			// Squared distance at the fight's start; DecideNewAction quits once it grows by more
			// than 2, so a fight started at 5 ends above 7.
			this.mAttackStartDistance = (mTarget.transform.position - this.transform.position).sqrMagnitude;
			this.mNavigator.enabled = false;
			this.mAnimator.applyRootMotion = false;
		}
	}
	bool CheckHasReachedTarget()
	{
		if (mCurrentState != ActionState.Tracking)
			return false;

		if (mTarget == null)
			return false;

		bool isBossWave = GameManager.CurrentWave.IsBossWave();
		// The thresholds are squared distances: 7 is about 2.65 units, 25 is 5 units for boss
		// waves, and 500 is about 22.4 units for aerial enemies.
		int safeRange = isBossWave ? 25 : 7;
		if (mTarget.MovementType == Movement.Arial) safeRange = 500;

		if ((mTarget.transform.position - transform.position).sqrMagnitude < safeRange)
		{
			// Only outside boss waves is the enemy told to fight this hero.
			if (!GameManager.CurrentWave.IsBossWave())
				mTarget.FightWithHero(this);

			ChangeState(ActionState.Fighting);
			return true;
		}

		return false;
	}

	void DecideNewAction()
	{
		if (mCurrentState == ActionState.Fighting)
		{
			if (mTargetKilled)
			{
				ChangeState(ActionState.Idle);
			}
			else if ((mTarget.transform.position - transform.position).sqrMagnitude > mAttackStartDistance + 2)
			{
				ChangeState(ActionState.Idle);
			}
		}
	}
	#endregion
	#region Hit Methods
	protected override System.Collections.IEnumerator AttackImp(Attack attack)
	{
		// show the vfx object when I'm trying to attack now
		if (AttackVfx != null)
		{
			AttackVfx.SetActive(true);
		}

		mAttackInProgress = true;

		this.mAnimator.SetTrigger("AttackNow");
		// The integer maximum is exclusive, so the index is 1 to 6.
		this.mAnimator.SetInteger ("AttackIndex", Random.Range(1,7)) ;
		if ( this.AttackSound.Length > 0)
			mAudioSource.PlayOneShot(this.AttackSound[Random.Range(0, this.AttackSound.Length)]);

		yield return new WaitForSeconds(AttackAnimationDuration);

		// The hit counts only after the animation duration has passed.
		Singleton<EnemyManager>.Instance.RegisterAttackHit(attack);

		mAttackInProgress = false;

		DecideNewAction();
	}

	protected override bool CanAttackNow()
	{
		return mCurrentState == ActionState.Fighting;
	}

	protected override Enemy GetPreferredEnemy()
	{
		return mTarget;
	}
	#endregion
}
