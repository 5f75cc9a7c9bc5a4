/*
 * Handles the player's shots. A touch calls PrepareShoot, which counts the tap, sets the Shoot
 * trigger and fires at once if allowed; ArashAnim also fires once per pass through the
 * Shooting-tagged state, at 70 percent of the animation. Shoot rolls for a headshot outside boss
 * waves, otherwise for a critical, and sends the attack to EnemyManager. Damage is cached in
 * mDamage from level, hero DPS and stats. Upgrade sets the level, refreshes damage, notifies
 * GameManager and installs abilities whose level has been reached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Represents the user, can shoot with duration and range.
/// Has abilities.
/// </summary>
public class Arash : Singleton<Arash>, IAttacker, IDataClient, IPrestigeClient
{
    public Animator Anim;
    public GameObject PretigeParticle;
    public GameObject Arrow;
    public int ArrowNumber;

    private double mDamage;
    private int mLevel;
    private BulletPool mBulletPool;
    private bool mAnimReadyToShoot = false;
    private List<Ability> mAbilities;
    private int mTapCount;
    /// <summary>
    /// Temporary bonuses that abilities set and clear; Startup resets them to 0.
    /// </summary>
    private float mTirGeranChance = 0f;
    private float mNoorIzadiBonus = 0f;
    private float mGanjGharoonTapBonus = 0f;

    private System.Random mHeadshotSeed;
    private float mHeadshotChance;
    /// <summary>
    /// Example: the base of 0.02 with a 0.5 headshot stat and no artifact bonus gives 0.03.
    /// </summary>
    public float HeadshotChance { get { return mHeadshotChance * (1f + StatManager.GetStat(BonusCategory.HeadShotChance)) * (1f + StatManager.GetStat(BonusCategory.ArtifactHeadShotChance)); } }
    
    private System.Random mCriticalSeed;
    private float mCriticalChance;
    public float CriticalChance { get { return mCriticalChance * (1f + StatManager.GetStat(BonusCategory.CriticalChance)) * (1f + StatManager.GetStat(BonusCategory.ArtifactCriticalChance)); } }
    /// <summary>
    /// With no stats this is 3, so a critical hit deals triple damage.
    /// </summary>
    public float CriticalMultiplier { get { return (3 + StatManager.GetStat(BonusCategory.CriticalMultiplier)) * (1 + StatManager.GetStat(BonusCategory.ArtifactCriticalMultyplier)); } }

    #region Public API
    public int TapCount { get { return mTapCount; } }
    public double Damage { get { return mDamage; } }

    public float TirGeranChance
    {
        // Added to CriticalChance in Shoot, not multiplied by it.
        set { mTirGeranChance = value; }
    }

    public float GanjGharoonTapBonus
    {
        set { mGanjGharoonTapBonus = value; }
    }

    public float NoorIzadiBonus
    {
        get { return mNoorIzadiBonus; }
        set
        {
            mNoorIzadiBonus = value;
            // The bonus feeds GetAttackPower, so the cached damage is rebuilt on every set; the
            // tap bonus needs no rebuild because it is read on each attack.
            Singleton<GameManager>.Instance.UpdateAttackParameters();
        }
    }

    public List<Ability> Abilities { get { return mAbilities; } }
    public Ability GetAbility(Abilities abilityType)
    {
        // Returns null when no ability of that type was found in Start.
        return Abilities.FirstOrDefault(a => a.Type == abilityType);
    }
    public void SetArrowCosmetic()
    {
        mBulletPool.ClearBullet(ArrowNumber, Arrow);
    }
    #endregion

	#region Data Dealer
    public int Level { get { return mLevel; } }
	#endregion

	#region EventHandler
	/// <summary>
    /// Handles 'Arash's behaviour.
    /// Registeration to touch Input & getting the list of available abilities. 
    /// </summary>
	void Start()
	{
		Singleton<InputManager>.Instance.OnTouchDown += Instance_OnTouchDown;
        Singleton<CosmeticManager>.Instance.OnEquipped += Instance_OnEquipped;

        // Abilities come from active objects anywhere in the scene; the list stays null until
        // Start runs.
        mAbilities = FindObjectsOfType<Ability>().ToList();
        mBulletPool = gameObject.GetComponentInChildren<BulletPool>();
    }


    private void Instance_OnEquipped(Cosmetic cosmetic)
    {
        if (cosmetic.Type == CosmeticType.RadeTir)
        {
            SetArrowCosmetic();
        }
    }

    /// <summary>
    /// Make the animation trigger "shooting".
    /// </summary>
    void Instance_OnTouchDown(Vector2 pos)
	{
        PrepareShoot(false);
	}

    void Update()
    {
        ArashAnim();
    }

   /// <summary>
   /// Gives a reward to the user for each tap. This reward is a percent of the killed enemy max HP.
   /// </summary>
    private void RewardCreditForTap(Enemy enemy)
    {
        // Example: a bonus of 0.15 against an enemy with 1000 TotalHP pays 150 coins; a bonus of 0
        // pays nothing.
        double reward = mGanjGharoonTapBonus * enemy.TotalHP;
        if (reward != 0)
        {
            Player.AddCoin(Currency.CoinSack(reward));
        }
    }
#endregion

    #region Level up and Abilities
    public void Upgrade(int level, bool isLoading = false)
	{
        int prevLevel = mLevel;
		// The level is set before the damage refresh and ability check, because both read it.
		mLevel = level;

		Singleton<GameManager>.Instance.UpdateAttackParameters();
        Singleton<GameManager>.Instance.ProcessArashUpgrade(prevLevel, isLoading);
        CheckForNewAbilities(prevLevel, mLevel);
	}

    private void CheckForNewAbilities(int prevLevel, int newLevel)
    {
        foreach (Ability ability in mAbilities)
        {
            // Both ends of the range are inclusive: going from level 9 to 12 installs every locked
            // ability whose AvailablityLevel is 9 through 12.
            if (!ability.Unlocked && prevLevel <= ability.AvailablityLevel && ability.AvailablityLevel <= newLevel)
            {
                ability.Install();
            }
        }
    }
    #endregion

    #region AniScript
    private bool mShootArmed = true;
    public void ArashAnim()
    {
        // Runs every frame. While the Shooting state plays, taps may shoot at once, and the armed
        // flag lets exactly one shot fire when the state passes 70 percent.
        if (Anim.GetCurrentAnimatorStateInfo(0).IsTag("Shooting"))
        {
            mAnimReadyToShoot = true;
            //if the animation is beyond %70
            if (Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.7f)
            {
                //shooting at the right time
                if (mShootArmed == true)
                {
                    Shoot();
                    // Disarms so only one shot fires per pass through the state.
                    mShootArmed = false;
                }
            }
        }
        //disabling shot at the right time
        if (!Anim.GetCurrentAnimatorStateInfo(0).IsTag("Shooting"))
        {
            // Leaving the state arms the next pass and stops taps from shooting at once.
            mShootArmed = true;
            mAnimReadyToShoot = false;
        }
    }
    #endregion

    #region Upgrade Price with Multiplyer
    public Currency GetUpgradeCostWithMultiplier(int level)
    {
         
        double attackPrice = 0;
        // Sums the price of each level from mLevel+1 up to the target, so from 5 to 8 it adds the
        // prices of 6, 7 and 8; a target at or below mLevel costs 0.
        for (int i = 1; i <= level - mLevel; i++)
        {
            attackPrice += GetAttackUpgradePrice(Level + i);
        }
        return Currency.CoinSack(attackPrice);
    }

    public double GetAttackUpgradePrice(int level)
    {
            //PriceDetermineFormula
        double basePrice= Math.Min(25, Singleton<GameManager>.Instance.ArashUpgradeBasePrice + level - 2);
        // Example with ArashUpgradeBasePrice 5 and no reduction: level 2 costs min(25, 5) * 1 = 5;
        // level 12 costs min(25, 15) * 1.0747^10, about 15 * 2.055 = 30.8.
        double growth = Math.Pow(1.0747, level - 2);
        return basePrice * growth * (1 - StatManager.GetStat(BonusCategory.ArtifactUpgradeCostReduction));
    }
	#endregion

	#region Attack
    public void PrepareShoot(bool forceShoot)
    {
        // Every tap counts toward achievements and statistics, even when no shot fires.
        mTapCount++;
        AchievementManager.RecordProgress(AchievementType.TapCount, 1);
        Statistic.Increase(StatisticType.TotalHit, 1);

        if (forceShoot || mAnimReadyToShoot)
        {
            mAnimReadyToShoot = false;
            Shoot();
        }

        // The trigger is set on every tap, whether or not a shot fired.
        Anim.SetTrigger("Shoot");
    }

    private Attack mLastAttack = Attack.Fake;
    private void Shoot()
    {
        // Headshots are rolled only outside boss waves; the early return skips the critical roll
        // and the boss bonus.
        if (!GameManager.CurrentWave.IsBossWave())
        {
            double roll = mHeadshotSeed.NextDouble();
            if (roll <= HeadshotChance)
            {
                mLastAttack = Singleton<EnemyManager>.Instance.Headshot(this);
                AttackInitiated(mLastAttack);
                AchievementManager.RecordProgress(AchievementType.HeadShotCount, 1);
                Statistic.Increase(StatisticType.TotalHeadShot, 1);
                return;
            }
        }

        double damage = mDamage;
        bool isCritical = false;
        double criticalRoll = mCriticalSeed.NextDouble();
        // With base stats the roll must be at most 0.03; a TirGeran chance of 0.1 raises that to
        // 0.13.
        if (criticalRoll <= (CriticalChance + mTirGeranChance)) // %3 base upgradeable by stats & items.
        {
            isCritical = true;
            damage = damage * CriticalMultiplier;
            AchievementManager.RecordProgress(AchievementType.CriticalCount, 1);
            Statistic.Increase(StatisticType.TotalCritical, 1);
        }

        // The boss bonus is added after the critical multiplier: 100 damage tripled to 300 with a
        // 0.5 bonus becomes 450.
        if (GameManager.CurrentWave.IsBossWave())
            damage += damage * StatManager.GetStat(BonusCategory.AllDamageAgainstBoss);
        // Passes the previous attack's enemy. mLastAttack starts as Attack.Fake, so the first shot
        // also has one to pass.
        mLastAttack = Singleton<EnemyManager>.Instance.Attack(this, damage, TargetLimb.Max, mLastAttack.Enemy);
        if (isCritical)
        {
            mLastAttack.AddFlag(AttackFlag.Critical);
        }
        AttackInitiated(mLastAttack);
    }

    /// <summary>
    /// Determines what Arash does it an attack is initiated.
    /// E.g. if it is valid, shoot bullet. Count towards coin reward...
    /// </summary>
    public void AttackInitiated(Attack attack)
    { 
        // An invalid attack pays no coins and spawns no bullet; headshots use this path too.
        if (!attack.Valid) return;
        RewardCreditForTap(attack.Enemy);
        mBulletPool.ShootOne(attack);
    }
    #endregion

    #region DamageCalculator
    /// <summary>
    /// Example at level 10 with no hero DPS and no stats: 10 * 1.05^10 is about 16.29, and an
    /// active NoorIzadi bonus of 0.7 raises it to about 27.7.
    /// </summary>
    public double GetAttackPower(int level)
    {
		//Add The Effects Of HeroesDps.
		double heroesDPS = Singleton<GameManager>.Instance.AllHeroesDPS * StatManager.GetStat(BonusCategory.TotalHeroDPSAddToDPT);
        //Formula For Calculating Base Damage. May change later.
        double damage = level * Math.Pow(1.05, level) +heroesDPS;
		//Improvments Due To Artifacts

    float artifactMultiplier = 1f * (1 + StatManager.GetStat(BonusCategory.ArtifactAllDamage)) * (1 + StatManager.GetStat(BonusCategory.ArtifactTapDamage));

        //Improvments Due To Upgrades
        double total = damage * (1 + StatManager.GetStat(BonusCategory.TapDamage)) * (1 + StatManager.GetStat(BonusCategory.AllDamage));
		total*=artifactMultiplier;
        total *= (1+mNoorIzadiBonus);
        return total;
    }
    #endregion

    #region IAttacker

    public void UpdateAttackParameters()
    {
        // mDamage changes only here, so later stat changes need another call before they take
        // effect.
        mDamage = GetAttackPower(mLevel);
    }
    AttackType IAttacker.GetAttackType()
    {
        return AttackType.Range;
    }
    AttackerType IAttacker.GetAttackerType()
    {
        return AttackerType.Arash;
    }
    #endregion

    #region IDataClient
    void IDataClient.LoadDefaults()
    {
        mLevel = 1;
    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, System.Object> data)
    {
        mLevel = (int)data["Level"];        
    }

    void IDataClient.SaveData(ref Dictionary<string, System.Object> data)
    {
        data["Level"] = mLevel;
    }

    void IDataClient.Startup()
    {
        // Clears the temporary ability bonuses and restores the base chances before the first
        // damage calculation.
        mTirGeranChance = 0;
        mNoorIzadiBonus = 0;
        mGanjGharoonTapBonus = 0;
        mHeadshotChance = 0.02f;
        mCriticalChance = 0.03f;
        // Two generators seeded from one source keep critical and headshot rolls on separate
        // sequences.
        System.Random globalSeedRandom = new System.Random();
        mCriticalSeed = new System.Random(globalSeedRandom.Next());
        mHeadshotSeed = new System.Random(globalSeedRandom.Next());

        // mLevel already holds the loaded level, so prevLevel equals level here, and only
        // abilities whose AvailablityLevel equals it are installed by this call.
        Upgrade(mLevel, true);
    }
    #endregion

    #region IPrestigeClient       
	void IPrestigeClient.GetReady()
	{
        // Setting level 1 first makes 1 the prevLevel. A memory stat of 25.7 then truncates to 25
        // and installs any locked ability with AvailablityLevel 1 through 25.
        mLevel = 1;
        Upgrade(Math.Max(1, (int)StatManager.GetStat(BonusCategory.ArtifactArashLevelMemory)), true);
    }
    #endregion
}
