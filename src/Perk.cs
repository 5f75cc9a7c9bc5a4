/*
 * Base class for perks. A perk holds charges, spends one on each Use, and switches between the
 * DeActivated and Activated states. Timed perks (activeDuration > 0) start a StopWatch that calls
 * StopUsing when time runs out. Instant perks run Activate and StopUsing back to back inside Use.
 * Charges and state changes are reported to PerkManager, which raises its events. Saved values are
 * read into cached fields by LoadData and applied only in Startup, which resumes a timed perk that
 * was active when saved if its duration has not yet run out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Perk : MonoBehaviour, IDataClient
{
    /// <summary>
    /// Set as a plain value in the inspector; Awake replaces it with its SecureInt-encrypted form,
    /// so read it through GetPrice rather than directly.
    /// </summary>
    public int Price;
    public Sprite PerkSprite;
    public string Descreption;
    #region Abstract Functions

    protected abstract IEnumerator Activate();
    protected abstract void DeActivate();

    #endregion

    public string Name;
    #region Private Variables

    /// <summary>
    /// Time of the last ChangeState; RemainingTime and SaveData both measure from it.
    /// </summary>
    private DateTime mStateChangeTime;
    /// <summary>
    /// Seconds one activation lasts; 0 marks an instant perk.
    /// </summary>
    private int mActiveDuration;

    private Perks mType;

    private PerkState mState;
    private int mCharges;

    #endregion
    // Cached Variables;
    #region Cached Data Variables

    private int mCachedStateChangeTime;
    /// <summary>
    /// These cached values are filled by LoadDefaults or LoadData and consumed by Startup; the
    /// cached state change time is in epoch seconds and is zeroed by the first ChangeState.
    /// </summary>
    private PerkState mCachedState;
    private int mCachedCharges;

    #endregion

    #region Constructor
    protected Perk(Perks perkType, int activeDuration = 0)
    {
        mType = perkType;
        mActiveDuration = activeDuration;
    }

    #endregion

    #region Public Properties, Functions

    public float RemainingTime
    {
        get
        {
            // Example: with a 120 s duration activated 30 s ago this gives 90; after 120 s it
            // clamps to 0 instead of going negative.
            return mState == PerkState.Activated ?
                (float)Math.Max(mActiveDuration - (DateTime.Now - mStateChangeTime).TotalSeconds, 0)
                : 0;
        }
    }

    public Perks Type { get { return mType; } }

    public PerkState State { get { return mState; } }

    public float Duration;

    public bool IsActive { get { return mState == PerkState.Activated; } }

    public int ChargeCount { get { return mCharges; } }

    private void Awake()
    {
        // After Awake, Price holds the encrypted value, and GetPrice decrypts it on every read.
        Price = SecureInt.Encrypt(Price);
    }

    public int GetPrice()
    {
        return SecureInt.Decrypt(Price);
    }

    /// <summary>
    /// Charges are added without a cap; purchased only picks the PerkManager notice, and a purchase
    /// bumps the purchase count without raising OnCharged.
    /// </summary>
    public void Charge(int chargeCount, bool purchased = false)
    {
        mCharges += chargeCount;
        if (purchased)
            Singleton<PerkManager>.Instance.PerkPurchased(this);
        else
            Singleton<PerkManager>.Instance.PerkCharged(this);
    }

    protected void ChangeState(PerkState newState, int passedSeconds = 0)
    {
        mState = newState;
        // The first change after loading reuses the saved time so a resumed timer keeps its
        // original start; clearing the cache makes every later change stamp DateTime.Now.
        mStateChangeTime = mCachedStateChangeTime > 0 ? TimeStamp.FromEpochTime(mCachedStateChangeTime) : DateTime.Now;
        mCachedStateChangeTime = 0;

        // passedSeconds shortens the StopWatch for a resumed perk, e.g. an 86400 s duration with
        // 3600 s already elapsed runs 82800 s more.
        if (mState == PerkState.Activated && mActiveDuration > 0)
        {
            new StopWatch("Perk: " + Name, mActiveDuration - passedSeconds, watch => { StopUsing(); });

            ActivatePerk();
        }
    }

    void ActivatePerk()
    {
        // StartCoroutine needs this component's GameObject to be active.
        StartCoroutine(Activate());

        Singleton<PerkManager>.Instance.PerkActive(this);
    }

    public void Use()
    {
        if (mState == PerkState.DeActivated)
        {
            if (mCharges > 0)
            {
                mCharges--;

                // ChangeState already calls ActivatePerk for timed perks.
                ChangeState(PerkState.Activated);

                // Instant perks are activated here and stopped at once so they can be used again
                // with the next charge.
                if (mActiveDuration == 0)
                {
                    ActivatePerk();
                    // StopUsing also calls DeActivate and raises the deactivation event, so
                    // listeners see an activation and then a deactivation within this one call.
                    StopUsing();
                }
            }
            else
                Log.e("[Perk] No charges for " + Name);
        }
        else
            Log.e("[Perk] Can not use an active perk: " + Name);
    }

    public void StopUsing()
    {
        if (mState == PerkState.Activated)
        {
            // The state is set to DeActivated before DeActivate runs, so the subclass cleanup
            // already sees IsActive as false.
            ChangeState(PerkState.DeActivated);
            Singleton<PerkManager>.Instance.PerkDeActive(this);

            DeActivate();
        }
        else
            Log.e("[Perk] Can not stop a stopped perk: " + Name);
    }
    #endregion

    #region IDataClient Implementation

    public IDataClient AsDataClient { get { return this; } }

    void IDataClient.LoadDefaults()
    {
        mCachedStateChangeTime = 0;
        mCachedState = PerkState.DeActivated;
        mCachedCharges = 0;
    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data)
    {
        // Each key must be present with the cast type or this throws; the values stay cached until
        // Startup applies them.
        mCachedStateChangeTime = (int)data["StateChangeTime"];
        mCachedState = (PerkState)data["State"];
        mCachedCharges = (int)data["Charges"];
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        // Stored as epoch seconds so that Startup can compare it against the current epoch time.
        data["StateChangeTime"] = TimeStamp.ToEpochTime(mStateChangeTime);
        data["State"] = (int)mState;
        data["Charges"] = mCharges;
    }

    void IDataClient.Startup()
    {
        mCharges = mCachedCharges;
        // Charges are restored without raising events. Example: duration 120, saved Activated 50 s
        // ago gives ChangeState(Activated, 50), leaving 70 s; at 120 s or more, or when saved
        // deactivated, the perk starts deactivated.
        var delta = TimeStamp.ToEpochTime(DateTime.Now) - mCachedStateChangeTime;
        if (mCachedState == PerkState.DeActivated || delta >= mActiveDuration)
            ChangeState(PerkState.DeActivated);
        else
            ChangeState(PerkState.Activated, delta);
    }
    #endregion
}
