/*
 * A serializable daily reward entry. Count and Type are serialized fields, while the day number
 * and gift state are set at runtime through SetData. Only State also has a public setter.
 */
using UnityEngine;
using System;

[Serializable]
public class DailyGift
{
    public int Count;
    public RewardType Type;

    private int mDayNumber;

    private GiftState mState;

    public DailyGift()
    {
    }

    public int DayNumber
    {
        get
        {
            return mDayNumber;
        }
    }


    public GiftState State
    {
        get {
            return mState;
        }
        set {
            mState = value;
        }
    }

    public void SetData(GiftState state , int day)
    {
        mState = state;
        mDayNumber = day;
    }

}
