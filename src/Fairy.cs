/*
 * Runs a collectible fairy that waits hidden, flies into the scene for a limited time, then
 * leaves, and repeats this cycle with a reward type chosen at the start of each one. A coroutine
 * drives the cycle: BackToIdle hides the fairy and starts StartMove, and StartMove ends by calling
 * BackToIdle again. A click that hits the collider during flight calls FairyCollect, which hands
 * the reward to FairyRewards, records progress and raises OnFairyCollected. The pick weighs ad
 * rewards against free ones with counters kept across cycles, and FairyRequest can override it.
 */
using Dreams;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public class Fairy : Singleton<Fairy>
{
    public delegate void FairCollected(RewardType type, float duration);

    /// <summary>
    /// Raised at the end of FairyCollect with the type actually granted, which is NormalGold when
    /// the picked ability was already firing.
    /// </summary>
    public event FairCollected OnFairyCollected;

    public GameObject FairyObject;
    /// <summary>
    /// Minimum seconds hidden before a flight may start; the flight also waits for FlightPass.
    /// </summary>
    public float FairyNormalTime;
    /// <summary>
    /// Seconds of flight before the fairy leaves uncollected.
    /// </summary>
    public float InSceneTime;

    private Animator mAnimator;
    private FairyState mFairyState;
    private RewardType mRewardType;
    /// <summary>
    /// Weights for GetReward's ad-versus-free pick.
    /// </summary>
    private int mAdChance;
    private int mFreeChance;
    /// <summary>
    /// Counts of free picks, split by roll range; their gap decides which range comes next.
    /// </summary>
    private int mSpellCount;
    private int mCurrencyCount;
    public Collider CollectColider;
    public FairyRewards FairyReward;
    /// <summary>
    /// Set from outside; while false the fairy keeps waiting even after FairyNormalTime has passed.
    /// </summary>
    public bool FlightPass { get; set; }

    private void Start()
    {
        // The ad weight starts at 0, and while it is 0 its bound is 0, so an ad pick can't win.
        mFreeChance = 4;
        mAnimator = FairyObject.GetComponent<Animator>();
        BackToIdle();
    }

    private void Update()
    {
        // Only the frame the button goes down counts, so holding it does not collect again.
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }
        Ray ray = GameManager.Instance.MainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit targetHit;
        // Tests only the fairy's own collider, up to 100 units from the camera; StartMove enables
        // it when flight begins and disables it when flight ends.
        if (CollectColider.Raycast(ray, out targetHit, 100))
        {
            FairyCollect();
        }
    }

    private IEnumerator StartMove()
    {
        print("Startmove");
        // Rolled once per cycle, before the wait, so a FairyRequest during wait or flight changes
        // this cycle's reward and the next cycle rolls again.
        mRewardType = GetReward(Advertisement.Has(AdType.Video));
        var waitStart = Time.time;
        while (mFairyState == FairyState.Wait)
        {
            if (Time.time - waitStart >= FairyNormalTime && FlightPass)
            {
                mFairyState = FairyState.Fly;
            }
            yield return new WaitForEndOfFrame();
        }
        CollectColider.enabled = true;
        FairyObject.SetActive(true);
        mAnimator.SetTrigger("Fly");
        print("Startmove,Fly");
        var flyStart = Time.time;
        // Ends when InSceneTime runs out, which sets the state back to Wait, or when FairyCollect
        // sets it to Collect; both paths then play the exit.
        while (mFairyState == FairyState.Fly)
        {
            if (Time.time - flyStart >= InSceneTime)
            {
                mFairyState = FairyState.Wait;
            }
            yield return new WaitForEndOfFrame();
        }
        CollectColider.enabled = false;
        mAnimator.SetTrigger("Out");
        // Gives the exit animation time before hiding; BackToIdle starts a new StartMove and this
        // one then finishes.
        yield return new WaitForSeconds(3f);
        BackToIdle();
    }

    public void FairyCollect()
    {
        mFairyState = FairyState.Collect;
        // mRewardType is overwritten here, so the event below also reports NormalGold.
        if (IsAbilityFiring(mRewardType))
        {
            mRewardType = RewardType.NormalGold;
        }
        FairyReward.Reward(mRewardType);
        CollectColider.enabled = false;
        AchievementManager.RecordProgress(AchievementType.IntractiveRewards, 1);
        Statistic.Increase(StatisticType.Fairy, 1);

        // The duration is sent for every type, including currency rewards.
        if (OnFairyCollected != null)
        {
            OnFairyCollected(mRewardType, FairyReward.AbilityDuration);
        }
    }

    private void BackToIdle()
    {
        mFairyState = FairyState.Wait;
        FairyObject.SetActive(false);
        StartCoroutine(StartMove());
    }

    /// <summary>
    /// Overrides the next reward only when a video ad is ready and both mCurrencyCount and
    /// mFreeChance are above 3. With type2 set, each type has a one-in-two chance.
    /// </summary>
    public static void FairyRequest(RewardType type, RewardType type2 = RewardType.None)
    {
        if (Advertisement.Has(AdType.Video))
        {
            // mCurrencyCount above 3 means at least four free picks used the currency range.
            if(Singleton<Fairy>.Instance.mCurrencyCount > 3 && Singleton<Fairy>.Instance.mFreeChance > 3)
            {
                if (type2 != RewardType.None)
                {
                    var dice = Random.Range(0, 2);
                    Singleton<Fairy>.Instance.mRewardType = dice == 1 ? type : type2;
                }
                else
                {
                    Singleton<Fairy>.Instance.mRewardType = type;
                }
            }
        }
    }



    /// <summary>
    /// Weighted pick between ad (index 0) and free (index 1), using mAdChance and mFreeChance as
    /// weights. For example, weights 2 and 2 give bounds [2, 4], so a roll of 2.5 picks free. Each
    /// pick moves one point from the chosen side to the other, which keeps the two sides balanced.
    /// </summary>
    private RewardType GetReward(bool adAvailable)
    {
        int[] chances = { mAdChance, mFreeChance };
        int activeChance = -1;
        if (adAvailable)
        {
            List<int> upperBounds = new List<int>();
            int totalChance = 0;
            for (int i = 0; i < chances.Length; i++)
            {
                totalChance = totalChance + chances[i];
                upperBounds.Add(totalChance);
            }
            // The first bound above the roll selects the index; if none is, activeChance stays -1
            // and the default case applies.
            float result = Random.Range(0f, totalChance);
            for (int i = 0; i < upperBounds.Count; i++)
            {
                if (result < upperBounds[i])
                {
                    activeChance = i;
                    break;
                }
            }
        }
        else
        {
            // Without a ready video the free branch is taken whatever the weights, still moving a
            // point from free to ad.
            activeChance = 1;
        }
        switch (activeChance)
        {
            case 1:
                var type = 0;
                // Integer rolls 0 to 1 or 2 to 5. From 0 and 0, four picks use 0 to 1 until the
                // gap is 4. After that a pick from 2 to 5 drops the gap to 3, the next currency
                // pick restores it, and so they alternate.
                if (mCurrencyCount - mSpellCount >= 4)
                {
                    type = Random.Range(2, 6);
                    mSpellCount++;
                }
                else
                {
                    type = Random.Range(0, 2);
                    mCurrencyCount++;
                }
                mAdChance++;
                mFreeChance--;
                return (RewardType)type;
            case 0:
                // Integer roll of 6 to 8, cast straight to RewardType.
                var rew = Random.Range(6, 9);
                mAdChance--;
                mFreeChance++;
                return (RewardType)rew;
            default:
                // No bound was above the roll; this counts as a currency pick.
                mCurrencyCount++;
                return RewardType.NormalGold;
        }
     }

    private bool IsAbilityFiring(RewardType type)
    {
        // Types with no ability here always give false.
        switch (type)
        {
            case RewardType.GanjeGharoon:
                if (FairyReward.Ganjegharoon.State == AbilityState.Firing)
                {
                    return true;
                }
                return false;
            case RewardType.Kamandaran:
                if (FairyReward.Kamandaran.State == AbilityState.Firing)
                {
                    return true;
                }
                return false;
            case RewardType.TireGeran:
                if (FairyReward.TireGeran.State == AbilityState.Firing)
                {
                    return true;
                }
                return false;
            case RewardType.NoorIzadi:
                if (FairyReward.NooreIzadi.State == AbilityState.Firing)
                {
                    return true;
                }
                return false;
            case RewardType.GhoreshGhoolAsa:
                if (FairyReward.GhoreshGhoolAsa.State == AbilityState.Firing)
                {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }
}
