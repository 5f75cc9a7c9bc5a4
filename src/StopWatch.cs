using UnityEngine;

public class StopWatch
{
    public delegate void StopWatchCallback(StopWatch watch);
    public event StopWatchCallback OnProgress;
    public event StopWatchCallback OnFinished;

    #region Private Containers
    private string mTitle;
    private float mDuration;
    /// <summary>
    /// Holds the number of seconds until this timer runs out.
    /// </summary>
    private float mRemaining;
    #endregion
    /// <summary>
    /// Create a duration (seconds) stop watch
    /// </summary>
    /// <param name="title">Title or tag to identified it</param>
    /// <param name="duration">Seconds</param>
    /// <param name="callback">Optional call back handler</param>
    /// <param name="remaining">If save, the save time</param>
    public StopWatch(string title, int duration, StopWatchCallback callback, float remaining = -1f)
    {
        mDuration = duration;
        // -1 means there is no saved time. Any other value, 0 included, is used as is, and 0
        // finishes on the first update.
        RemainingSeconds = (remaining == -1f ? duration : remaining);

        mTitle = title;

        // With a null callback this adds nothing.
        OnFinished += callback;

        // The manager holds the watch until it finishes or Cancel is called.
        StopWatchManager.Instance.AddWatch(this);
    }


    #region Properties

    /// <summary>
    /// Securily holds the watch duration
    /// </summary>
    private float Duration
    {
        get { return SecureFloat.Decrypt(mDuration); }
        set { mDuration = SecureFloat.Encrypt(value); }
    }
    /// <summary>
    /// Holds the number of seconds until this timer runs out.
    /// </summary>
    public float RemainingSeconds
    {
        // Stored encrypted, and the getter returns plain seconds.
        get { return SecureFloat.Decrypt(mRemaining); }
        private set { mRemaining = SecureFloat.Encrypt(value); }
    }

    public string Title { get { return mTitle; } }
    public string RemainingTimeStr
    {
        get { return MathHelper.GetTimeString(RemainingSeconds); }
    }

    #endregion

    /// <summary>
    /// Update this stop watch
    /// </summary>
    /// <param name="passedTime">Elapsed time</param>
    internal void UpdateProgress(float passedTime)
    {
        // Clamped at 0, so the exact comparison below can hold.
        RemainingSeconds = Mathf.Max(RemainingSeconds - passedTime, 0);

        if (RemainingSeconds == 0)
        {
            // We need to cancel the watch *before* firing the event to avoid circular loop
            // situation where some callers might indirectly call canceling
            // during the event firing
            Cancel();

            FireEvent(OnFinished);
        }
        else
        {
            FireEvent(OnProgress);
        }
    }
    /// <summary>
    /// Helper method to avoid recalling method body for many times
    /// </summary>
    /// <param name="ev">OnProgress, OnFinished</param>
    private void FireEvent(StopWatchCallback ev)
    {
        // This is null when nobody subscribed.
        if (ev != null)
            ev(this);
    }
    /// <summary>
    /// Stop this watch from receiving further updates
    /// </summary>
    public void Cancel()
    {
        StopWatchManager.Instance.RemoveWatch(this);
    }

    public override string ToString()
    {
        return mTitle + ": " + RemainingTimeStr;
    }


    public static float TimeDiffInSecs(int prevTicks)
    {
        // Converts milliseconds to seconds, so 1500 ticks apart gives 1.5. Unchecked int
        // subtraction still gives the right gap across one TickCount wrap.
        return (System.Environment.TickCount - prevTicks) * 0.001f;
    }

}
