/*
 * Base behaviour for a hero. It tracks level, state, DPS and unlocked abilities, and reports
 * changes to GameManager. Level drives cost and DPS through exponential formulas scaled by
 * StatManager bonuses. Contracting or resurrecting starts the AttackLoop coroutine, which paces
 * damage by the attack interval while subclasses decide when they can attack and how a hit is
 * shown. Death runs a StopWatch and a scheduled notification until resurrection or buy-back. As an
 * IDataClient it loads saved values first and rebuilds live state in Startup. Prestige resets it
 * through IPrestigeClient.
 */
using UnityEngine;
using System.Collections;

public abstract class Hero : MonoBehaviour, IAttacker, IDataClient, IPrestigeClient
{
	#region Public Static Values
	/// <summary>
	/// Shared by all heroes; AttackLoop multiplies each hit by one plus this value.
	/// </summary>
	public static float GhoreshGhoulAsaFactor { get; set; }
	#endregion

	#region Members
	// Hero Related Values
	protected Hero()
	{
		mState = HeroState.NotAvailable;
		mBonusStats = new System.Collections.Generic.List<BonusStat>();
		mAbilities = new System.Collections.Generic.List<HeroAbility>();
	}

	/// <summary>
	/// Ability i becomes available once the level reaches entry i, limited by how many abilities
	/// the hero data defines.
	/// </summary>
	static int[] AbilityUnlockLevels = new int[] { 10, 25, 50, 100, 200, 400, 800, 1000 };

	public double DPS
	{
		get { return this.mDPS; }
	}
	public int HeroID
	{
		get { return this.mHeroID; }
	}
	public InputData.HeroInfo HeroData
	{
		get
		{
			// Logs an error and returns an empty HeroInfo instead of null when SetHeroData has not
			// run yet.
			if ( mHeroData == null )
			{
				Debug.LogError("[Hero] Hero Data is not initialized yet" );
				return new InputData.HeroInfo();
			}
			return mHeroData;
		}
	}
	public HeroState State
	{
		get { return this.mState; }
	}
	public bool Contracted
	{
		get { return this.mState == HeroState.Contracted; }
	}
	public int Level
	{
		get { return this.mLevel; }
	}
	public System.Collections.Generic.List<HeroAbility> Abilities
	{
		get { return mAbilities; }
	}
	public System.Collections.Generic.List<BonusStat> BonusStats
	{
		get { return mBonusStats; }
	}

	public void SetHeroData(int heroId, InputData.HeroInfo heroInfo)
	{
		mHeroID = heroId;
		mHeroData = heroInfo;
	}
	/// <summary>
	/// Abilities are added before DPS is recomputed, and GameManager receives the previous level;
	/// loading skips that notification.
	/// </summary>
	public void Upgrade(int level, bool isLoading = false)
	{
		int oldLevel = mLevel;
		mLevel = level;

		CheckForNewAbility(mLevel);

		mDPS = CalculateCurrentDPS(level);

		if (!isLoading)
			Singleton<GameManager>.Instance.ProcessHeroUpgraded(this, oldLevel);
	}
	public Currency GetUpgradeWithMultiplier(int level)
	{
		double totalCost = 0;
		// Sums each level's price from the next level up to level inclusive. For example, at level
		// 5 asking for 7 adds the prices of levels 6 and 7, and a level at or below the current
		// one costs zero.
		for (int i = 1; i <= (level - mLevel); i++)
		{
			totalCost += GetUpgradePrice(mLevel + i);
		}
		return Currency.CoinSack(totalCost);
	}
	public double GetUpgradePrice(int level)
	{
		// BaseCost grows by 7.5% per level, then the artifact reduction is taken off: BaseCost 100
		// at level 2 gives 115.56, and a 0.1 reduction leaves 104.0.
		double thisLevelCost = (double)HeroData.BaseCost * System.Math.Pow ( 1.075, level ) ;
		thisLevelCost *= 1f - StatManager.GetStat(BonusCategory.ArtifactUpgradeCostReduction);
		return thisLevelCost;
	}
	public void AddToHeroBonusDps(float amount)
	{
		// Amount is a percentage added to a multiplier that starts at 1, so 50 turns 1 into 1.5;
		// bonuses add rather than compound.
		amount *= 0.01f;
		this.mBonusHeroDps += amount;
	}

	float mBonusHeroDps = 1f;
	public double CalculateCurrentDPS(int level)
	{
		// Each higher hero ID lowers the base by 0.019, capped at ID 15 (0.715), and that base is
		// then raised to the power of the ID.
		double passiveShareFromLowers = 1d - 0.019d * System.Math.Min(mHeroID,15);
		passiveShareFromLowers = System.Math.Pow ( 0.904d, level - 1 ) * System.Math.Pow ( passiveShareFromLowers, mHeroID) ;
		
		double tmpShareFromBase = passiveShareFromLowers > 0 ? passiveShareFromLowers : 0;

		double tmpGain = System.Math.Pow (1.075d, level) - 1;
		// Worked example, hero ID 1 at level 1: share 0.981 and gain 0.075, so DPS before bonuses
		// is 0.981 × 0.075 × price / 0.75, about 0.098 × price.
		var result = tmpShareFromBase * tmpGain * GetUpgradePrice(level) / 0.75;
		result *= this.mBonusHeroDps;
		result *= 1f + StatManager.GetStat(BonusCategory.AllDamage);
		result *= 1f + StatManager.GetStat(BonusCategory.ArtifactAllDamage);
		result *= 1f + StatManager.GetStat(BonusCategory.ArtifactHeroDamage);
		return result;
	}

	public void UpdateAttackParameters()
	{
		// Recomputes DPS at the current level so changed StatManager bonuses take effect.
		mDPS = CalculateCurrentDPS(mLevel);
	}

	// Hero Abilities
	void CheckForNewAbility(int newLevel)
	{
		// Reads mHeroData directly, so SetHeroData must have run. The Count <= i check adds each
		// index once, and a jump of several levels adds every ability passed, in order.
		for (int i = 0; i < AbilityUnlockLevels.Length && i < mHeroData.Abilities.Length; i++)
		{
			if (newLevel >= AbilityUnlockLevels[i] && mAbilities.Count <= i)
			{
				mAbilities.Add(new HeroAbility(this, mHeroData.Abilities[i], i, AbilityUnlockLevels[i]));
				Singleton<GameManager>.Instance.ProcessHeroAbilityReady(this);
			}
		}
	}
	#endregion

	#region Death and Resurrection
	private string NotificationKey
	{
		get { return mHeroData.NameEn; }
	}
	public int TotalDeathDuration
	{
		get
		{
			// Uses 144 per level, less the artifact revive bonus: level 10 with a 0.25 bonus gives
			// 1080, in the same units as TimeStamp.NowFromEpoch.
			return Mathf.RoundToInt((float)mLevel * 24 * 6 * (1f - StatManager.GetStat(BonusCategory.ArtifactReviveTimeBonus)));
		}
	}
	public float ResurrectionRemainingTime
	{
		get
		{
			// -1 signals that no resurrection timer is running.
			if (mResurrectionWatch != null)
				return mResurrectionWatch.RemainingSeconds;
			else
				return -1f;
		}
	}

	public void Die(bool isLoading = false)
	{
		if (mDeathTime == -1)
		{
			// this is the first time we are witnessing this hero dies
			// so we should save the time that this hero dies
			mDeathTime = TimeStamp.NowFromEpoch;
		}


		// Counts from the first recorded death, so reloading a dead hero resumes the timer: a
		// total of 1080 with 300 already passed leaves 780.
		int duration = TotalDeathDuration - ( TimeStamp.NowFromEpoch - mDeathTime );

		mState = HeroState.Killed;
		// When the timer ends it resurrects the hero as not bought back.
		mResurrectionWatch = new StopWatch("Resurrection timer for " + mHeroData.NameEn,
										   duration,
										   (w) => Resurrect(false, false),
										   -1f);

		string notification = string.Format("قهرمان شما {0} به میدان نبرد بازگشته و منتظر دستور شماست", mHeroData.NameFa);
		// Keyed by the English name so Resurrect and prestige can cancel the same notification.
		Notification.Schedule(NotificationKey, notification, duration);
		gameObject.SetActive(false);
		Singleton<GameManager>.Instance.ProcessHeroKilled(this, isLoading);
	}
	private void Resurrect(bool boughtBack, bool isLoading)
	{
		this.mState = HeroState.Contracted;

		mDeathTime = -1;

		gameObject.SetActive(true);
		Notification.Cancel(NotificationKey);
		StartAttacking();

		// Only outside loading is the timer cancelled and cleared and GameManager told whether the
		// hero was bought back.
		if (!isLoading)
		{
			mResurrectionWatch.Cancel();
			mResurrectionWatch = null;
			Singleton<GameManager>.Instance.ProcessHeroResurrected(this, boughtBack);
		}
	}
	private StopWatch mResurrectionWatch;

	// The dead time is saved in global time
	private int mDeathTime;

	public Currency GetBuyBackPrice()
	{
		// Charges 30 gems per factor of ten in the remaining minutes: 6000 s left is 100 minutes,
		// log10 gives 2, so the price is 60. Short remaining times are raised to at least 1. Needs
		// a running timer, so only a dead hero has a price.
		float cost =  30f * Mathf.Log( mResurrectionWatch.RemainingSeconds / 60f,10);
		if( cost < 1  ) cost = 1;
		return Currency.GemSack(Mathf.RoundToInt(cost));
	}
	public void BuyBack()
	{
		// Resurrects only when the payment succeeds.
		if (Player.Pay(GetBuyBackPrice()))
		{
			Resurrect(true, false);
		}
	}
	#endregion

	#region Hero Unlock and Contract
	public void Available(bool ViaMoney)
	{
		mState = HeroState.Available;
		Singleton<GameManager>.Instance.ProcessHeroUnlocked(this, ViaMoney);
	}
	public void MakeContract(bool isLoading = false)
	{
		mState = HeroState.Contracted;

		// hero objects are disabled when we first load the scene
		// so we can assume that when hero wants to fight, it has already unlocked
		// and the object is already enabled for start attacking
		gameObject.SetActive(true);

		if (!isLoading)
		{
			Singleton<GameManager>.Instance.ProcessHeroContracted(this);
		}

		StartAttacking();
	}
	#endregion

	#region Attacking Implementations
	protected void StartAttacking()
	{
		this.mFighting = true;

		// Each call starts a new AttackLoop; StopAttacking ends loops by clearing mFighting, which
		// they check between waits.
		StartCoroutine(AttackLoop());
	}
	public void StopAttacking()
	{
		this.mFighting = false;
	}

	IEnumerator AttackLoop()
	{
		var attack = Attack.Fake;
		// Starting one interval in the past makes the first hit deal a full interval's damage.
		float lastAttackTime = Time.unscaledTime - mHeroData.AttackInterval;

		while (mFighting)
		{
			while (!CanAttackNow() && mFighting )
				yield return new WaitForEndOfFrame();

			var now = Time.unscaledTime;
			// Damage scales with the time since the last hit over the interval: DPS 100, interval
			// 2 and 3 s since the last hit give 150.
			double dmg = mDPS * ( 1f + GhoreshGhoulAsaFactor) * (now - lastAttackTime) / mHeroData.AttackInterval;
			// Stays on the enemy of the previous valid attack until the kill handler resets it;
			// otherwise asks the subclass.
			Enemy target = attack.Enemy == null ? GetPreferredEnemy() : attack.Enemy;
			Enemy lastEnemy = attack.Enemy;
			attack = Singleton<EnemyManager>.Instance.Attack(this, dmg, TargetLimb.Max, target);
			if (attack.Valid)
			{
				// Once this target dies the hero drops it and picks a new one next round; the
				// handler is added once per new target, not on every hit.
				if (attack.Enemy != lastEnemy)
					attack.Enemy.OnKilled += (killedEnemy) => 
					{
						// attack is captured by the closure, so this compares against the hero's
						// current attack when the kill happens; handlers left on older targets do
						// nothing.
						if (attack.Enemy == killedEnemy)
						{
							attack = Attack.Fake;
						}
					};

				lastAttackTime = now;
				StartCoroutine(AttackImp(attack));
				yield return new WaitForSecondsRealtime(mHeroData.AttackInterval);
			}
			// An invalid attack retries on the next frame without resetting lastAttackTime, so the
			// next hit covers the longer gap.
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// The base hero has no preference and passes null as the target.
	/// </summary>
	protected virtual Enemy GetPreferredEnemy()
	{
		return null;
	}

	protected abstract bool CanAttackNow();
	protected abstract IEnumerator AttackImp(Attack attackDetails);

	#endregion

	#region IAttacker
	public AttackType GetAttackType()
	{
		return mHeroData.Type;
	}
	public AttackerType GetAttackerType()
	{
		return AttackerType.Hero;
	}
	#endregion

	#region Members
	// A watch for attaking
	private bool mFighting;

	double mDPS;
	int mHeroID;

	// Hero Data
	InputData.HeroInfo mHeroData;
	HeroState mState;

	int mLevel;

	System.Collections.Generic.List<HeroAbility> mAbilities;
	System.Collections.Generic.List<BonusStat> mBonusStats;
	#endregion

	public override string ToString()
	{
		return mHeroData.NameEn;
	}

	#region Save and Load

	private int mSavedLevel;
	private int mSavedPurchasedAbilities;
	private int mSavedState;

	void IDataClient.LoadDefaults()
	{
		mSavedLevel = 1;
		mSavedState = 0;
		mSavedPurchasedAbilities = 0;
		mDeathTime = -1;
	}
	void IDataClient.LoadData(System.Version serializationVersion, System.Collections.Generic.Dictionary<string, object> data)
	{
		if ( (int)data["Level"] == 0 )
		{
			// This is because versions prior 71 had a problem that ArtifactReviveTimeBonus had bug
			// that caused to save wrong level for heroes and so we had to set it to 1
			mSavedLevel = 1;
		}
		else
		{
			mSavedLevel = (int)data["Level"];
		}

		// Values are unboxed as int, so the dictionary must hold boxed ints under these keys.
		mSavedState = (int)data["State"];
		mSavedPurchasedAbilities = (int)data["Abilities"]; 
		mDeathTime = (int)data["DeathTime"]; 
	}
	void IDataClient.SaveData(ref System.Collections.Generic.Dictionary<string, object> data)
	{
		data["Level"] = mLevel;
		data["State"] = (int)mState;
		data["DeathTime"] = mDeathTime;

		int abilitySum = 0;
		// Only the count of purchased abilities is saved; Startup restores them as the first
		// entries of Abilities.
		Abilities.ForEach( (ability)=> { if ( ability.State == HeroAbilityState.Purchased){ ++abilitySum; } } );
		data["Abilities"] =  abilitySum;
	}
	void IDataClient.Startup()
	{
		// Must come first: it rebuilds the abilities list for the saved level, which the purchase
		// loop below indexes into.
		Upgrade(mSavedLevel, true);

		this.mState = (HeroState)mSavedState;

		if (mState == HeroState.Killed)
		{
			// A hero whose full death time passed while the game was closed comes back; otherwise
			// Die restarts the timer with the time left.
			if ( TimeStamp.NowFromEpoch - mDeathTime >= TotalDeathDuration )
			{
				Resurrect(false, true);
			}
			else
			{
				Die(true);
			}
		}
		else if (mState == HeroState.Contracted)
		{
			MakeContract(true);
		}

		for (int i = 0; i < mSavedPurchasedAbilities; i++)
		{
			Abilities[i].Purchase(true);
		}
	}
	#endregion

	#region IPrestigeClient
	/// <summary>
	/// Prestige reset: level and state go back to the start, a running resurrection timer and its
	/// notification are cancelled, and abilities return to pending, but the abilities list keeps
	/// its entries.
	/// </summary>
	void IPrestigeClient.GetReady()
	{
		mLevel = 1;
		this.mState = HeroState.NotAvailable;
		mDeathTime = -1;
		if (mResurrectionWatch != null)
		{
			mResurrectionWatch.Cancel();
			mResurrectionWatch = null;
			Notification.Cancel(NotificationKey);
		}

		Abilities.ForEach( (x)=>{ x.Drop(); } );

		StopAttacking();
	}
	#endregion
}
