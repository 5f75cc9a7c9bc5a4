/*
 * Drives a timed skill through a state cycle. Install puts it in Ready, Execute moves it to Firing
 * and starts the subclass coroutine, and a StopWatch callback then steps it from Firing to
 * Charging to Ready. Every transition goes through ChangeState, which stamps the time, starts the
 * next watch and notifies GameManager. Durations are base values scaled by stat bonuses at the
 * moment they are assigned. Saved state and time wait from LoadData until Startup, which replays
 * the elapsed time and resumes the watch and the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An active skill for Arash.
/// States are: Install (Invalid) -> Ready -> Click -> Firing -> Charging -> Ready.
/// If you don't "Install" it you can't use it. (E.g. Not unlocked at your current stage.)
/// There are two durations: FireDuration, and ChargeDuration.
/// You can use FireDuration to damage enemies, etc.
/// Upgrade the ability to improve it, or help it recharge faster with some gems :)
/// </summary>
public abstract class Ability : MonoBehaviour, IDataClient, IPrestigeClient
{
    public Sprite Image;
    public string Name;
    public string Explain;
    public float BaseChargeDuration;
    public float BaseFireDuration;
    public float LevelUpStat;
    /// <summary>
    /// Arash installs the ability once its level reaches this value; it also offsets the exponent
    /// of the upgrade price.
    /// </summary>
    public int AvailablityLevel;
    /// <summary>
    /// Scales how much each level adds to the price exponent.
    /// </summary>
    public int PriceMultiplier;
    
    /// <summary>
    /// Already includes the stat bonus, and only changes when FireDuration is assigned, so a change
    /// in bonuses takes effect at the next upgrade or load.
    /// </summary>
    private float mFireDuration;
    protected abstract BonusCategory FireDurationCategory { get; }

    private float mChargeDuration;
    protected abstract BonusCategory ChargingCategory { get; }

    private int mLevel;
    private Abilities AbilityType;
    /// <summary>
    /// Epoch seconds at which mState was entered; it is saved with the state so elapsed time can be
    /// replayed on load.
    /// </summary>
    private int mStateChangeTime;
    private AbilityState mState;
    /// <summary>
    /// Timer for the current Firing or Charging period; its callback advances the state.
    /// </summary>
    private StopWatch mWatch;
    /// <summary>
    /// Set while a ForceExecute effect runs; it blocks Execute and any further forced run.
    /// </summary>
    private bool mForcedExecution;
    /// <summary>
    /// Saved state and its start time, held from LoadData until Startup applies them.
    /// </summary>
    private int mStateToLoad;
    private int mStateToLoadTime;

    protected Ability(Abilities type)
    {
        AbilityType = type;
        // Level starts at 0 here; LoadDefaults and prestige set it to 1.
        mLevel = 0;
        mState = AbilityState.Invalid;
        mForcedExecution = false;
    }

    public float FireDuration
    {
        get
        {
            return mFireDuration;
        }
        set
        {
            // The bonus lengthens the period: a value of 30 with a 0.2 bonus stores 36 seconds.
            mFireDuration = value * (1f + StatManager.GetStat(FireDurationCategory));
        }
    }

    public float ChargeDuration
    {
        get
        {
            return mChargeDuration;
        }
        set
        {
            // The bonus shortens the period: 600 with a 0.25 bonus stores 450 seconds, and a bonus
            // of 1 stores 0.
            mChargeDuration = value * (1f - StatManager.GetStat(ChargingCategory));
        }
    }

    public float Duration
    {
        get
        {
            // -1 marks the states that have no timed period.
            if (mState == AbilityState.Firing) return FireDuration;
            else if (mState == AbilityState.Charging) return ChargeDuration;
            else return -1;
        }
    }

    public float RemainingTime
    {
        get
        {
            if (mState == AbilityState.Charging || mState == AbilityState.Firing)
            {
                return mWatch.RemainingSeconds;
            }
            return -1f;
        }
    }

    public int Level
    {
        get { return mLevel; }
    }

    public Abilities Type
    {
        get { return AbilityType; }
    }

    public AbilityState State
    {
        get { return mState; }
        protected set
        {
            ChangeState(value);
        }
    }

    public bool Unlocked
    {
        // Compares the underlying enum values, so the result depends on how AbilityState orders
        // its members.
        get { return mState >= AbilityState.Charging; }
    }

    public Currency GetUpgradePrice()
    {
        // Example with no cost reduction: AvailablityLevel 10, level 2 and PriceMultiplier 3 give
        // an exponent of 16, and 25 * 1.075^16 * 3 is about 238.6 coins.
        double price = 25 * System.Math.Pow(1.075, AvailablityLevel + mLevel * PriceMultiplier) * 3 * (1 - StatManager.GetStat(BonusCategory.ArtifactUpgradeCostReduction));
        return Currency.CoinSack(price);
    }

    public bool Upgrade()
    {
        if (Player.Pay(GetUpgradePrice()))
        {
            // Payment comes first, and the level only rises if Player.Pay accepts it.
            return Upgrade(false, Level + 1);
        }
        else return false;
    }

    private bool Upgrade(bool isLoading, int newLevel)
    {
        // Reassigning the base values reapplies the current stat bonuses through the setters.
        FireDuration = BaseFireDuration;
        ChargeDuration = BaseChargeDuration;

        mLevel = newLevel;

        Singleton<GameManager>.Instance.ProcessAbilityUpgrade(this, isLoading);
        return true;
    }

    public void Install()
    {
        // Goes straight to Ready, whatever the current state is.
        ChangeState(AbilityState.Ready);
    }

    private void ChangeState(AbilityState state, bool overrideTime = false)
    {
        AbilityState oldState = mState;
        // The state is set before any watch starts, so the callback of the new watch sees the new
        // state.
        mState = state;
        // When restoring, the start time of the restored state is kept, and no watch is started
        // because Startup has already started one with the remaining time.
        mStateChangeTime = overrideTime ? mStateToLoadTime : TimeStamp.NowFromEpoch;

        if (!overrideTime)
        {
            if (mState == AbilityState.Firing)
            {
                StartWatch(FireDuration);
            }
            else if (mState == AbilityState.Charging)
            {
                StartWatch(ChargeDuration);
            }
        }

        Singleton<GameManager>.Instance.ProcessAbilityStateChange(this, oldState, overrideTime);
    }

    private void StartWatch(float timeOut, float remainingTime = -1f)
    {
        // The timeout is truncated to whole seconds, so 36.7 becomes 36. Each callback calls
        // ChangeState, which starts the watch for the next timed state, so the chain runs Firing,
        // Charging, Ready without further calls.
        mWatch = new StopWatch(AbilityType + " Timer", (int)timeOut, delegate(StopWatch watch) 
        {
            if (mState == AbilityState.Firing)
            {
                ChangeState(AbilityState.Charging);
            }
            else if (mState == AbilityState.Charging)
            {
                ChangeState(AbilityState.Ready);
                // Ready starts no watch, so the finished one is dropped.
                mWatch = null;
            }
            else
            {
                Log.e("[Ability] Nothing to do since current state is not supported: " + mState);
            }
        },
        remainingTime);
    }

    public void Execute()
    {
        // Only a Ready ability with no forced run in progress fires; in any other case the call
        // does nothing.
        if (mState == AbilityState.Ready && !mForcedExecution)
        {
            ChangeState(AbilityState.Firing);
            // The coroutine runs on GameManager alongside the fire watch, with the same
            // FireDuration.
            Singleton<GameManager>.Instance.StartCoroutine(ExecuteAbility(FireDuration));
        }
    }

    protected abstract IEnumerator ExecuteAbility(float duration);

    public void ForceExecute(float duration)
    {
        if (mForcedExecution)
        {
            return;
        }
        // A forced run uses its own watch, not mWatch, and never changes mState, so the normal
        // state cycle and its timer are untouched.
        mForcedExecution = true;

        new StopWatch(Name + " [ForceExecution]", (int)duration, delegate(StopWatch w) {
            mForcedExecution = false;
        },-1f);

        Singleton<GameManager>.Instance.StartCoroutine(ExecuteAbility(duration));
    }

    public void BuyChargeTime()
    {
        // GetBuyBackGemPrice reads mWatch, so the price is taken before the watch is cancelled.
        if (Player.Pay(GetBuyBackGemPrice()))
        {
            mWatch.Cancel();
            ChangeState(AbilityState.Ready);
        }
    }

    public Currency GetBuyBackGemPrice()
    {
        // Example: 600 seconds left gives log10(10) = 1, which is 35 gems; 3600 seconds gives
        // about 62. At 60 seconds or less the log is zero or negative, so the Max below charges 1.
        int gemPrice = Mathf.RoundToInt(35 * Mathf.Log10(mWatch.RemainingSeconds / 60f));
        return Currency.GemSack(Mathf.Max(gemPrice, 1));
    }

    #region Serialization

    void IDataClient.LoadDefaults()
    {
        // Defaults start at level 1 with nothing to restore.
        mLevel = 1;
        mState = AbilityState.Invalid;
    }

    void IDataClient.LoadData(System.Version serializationVersion, Dictionary<string, object> data)
    {
        mLevel = (int)data["Level"];
        // State and time are only stored here; Startup applies them after the durations are
        // recomputed.
        mStateToLoad = (int)data["State"];
        mStateToLoadTime = (int)data["StateChangeTime"];
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        data["Level"] = mLevel;
        data["State"] = (int)mState;
        data["StateChangeTime"] = mStateChangeTime;
    }

    void IDataClient.Startup()
    {
        // Recomputes the durations from current stats before they are used for restoring.
        Upgrade(true, mLevel);

		// A saved value of 0 means there is nothing to restore, so mState is left unchanged.
		if (mStateToLoad == 0)
		{
			return;
		}

        // Seconds for each state value the simulator may step through; ChargeDuration and
        // FireDuration fill the timed entries.
        int[] seconds = new int[] { 0, 0, (int)ChargeDuration, -1, (int)FireDuration };
        int result;
        // Advances the saved state by the time elapsed since mStateToLoadTime, and moves
        // mStateToLoadTime to the start of the state reached. A positive result is the seconds
        // left in the timed state reached.
        StateMachineSimulator.SimulateStateChangesWithTime(seconds, ref mStateToLoad, ref mStateToLoadTime, out result);
        if (result > 0)
        {
            // The watch keeps the full period as its timeout and resumes from the seconds left.
            StartWatch(mStateToLoad == (int)AbilityState.Firing ? FireDuration : ChargeDuration, result);
        }
        
        // overrideTime keeps the replayed start time and starts no second watch.
        ChangeState((AbilityState)mStateToLoad, true);
        if(mState == AbilityState.Firing)
        {
            // The effect restarts for only the seconds left in Firing.
            Singleton<GameManager>.Instance.StartCoroutine(ExecuteAbility(mWatch.RemainingSeconds));
        }
    }
    #endregion

    #region Prestige
    void IPrestigeClient.GetReady()
    {
        // Assigns the fields directly and bypasses ChangeState, so no notification is sent and a
        // running watch is not cancelled here.
        mLevel = 1;
        mState = AbilityState.Invalid;
    }
    #endregion
} // class Ability
