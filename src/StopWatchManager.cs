using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Helper class to work with system ticker and call on each tick all the stop watches
/// that subscribe to this tick from its Update()
/// </summary>
public class StopWatchManager : Singleton<StopWatchManager>, IUndestructible
{
    private List<StopWatch> mWatches = new List<StopWatch>();
    private bool mApplicationPaused = false;
    /// <summary>
    /// -1 means no tick has been seen yet, so the first update advances the watches by 0.
    /// </summary>
    private int mLastUpdate = -1;
    /// <summary>
    /// Update all stop watches with each update duration
    /// </summary>
    public void Update()
    {

        // mLastUpdate is not moved while paused, so the first update after resuming adds the whole
        // pause at once.
        if (mApplicationPaused)
            return;

        var tickCount = System.Environment.TickCount;
        if(mLastUpdate == -1)
        {
            mLastUpdate = tickCount;
        }
        // Converts milliseconds to seconds. Unchecked int subtraction keeps the gap right across a
        // TickCount wrap.
        var durationInSecs = (tickCount - mLastUpdate) * 0.001f;
        mLastUpdate = tickCount;

        // A copy is walked, since a watch that finishes removes itself; one cancelled meanwhile is
        // skipped.
        foreach (var watch in mWatches.ToArray())
        {
            if (mWatches.Contains(watch))
                watch.UpdateProgress(durationInSecs);
        }
    }

    private void OnApplicationPause(bool paused)
    {
        mApplicationPaused = paused;
    }
    /// <summary>
    /// Helper method for StopWatch class to subscribe to event ticker
    /// </summary>
    internal void AddWatch(StopWatch watch)
    {
        // There is no duplicate check here. StopWatch adds itself once, from its constructor.
        mWatches.Add(watch);
    }
    /// <summary>
    /// Helper method for StopWatch class to unsubscribe to event ticker
    /// </summary>
    /// <param name="watch"></param>
    internal void RemoveWatch(StopWatch watch)
    {
        mWatches.Remove(watch);
    }
    /// <summary>
    /// For debugging purpose prints all the stop watches
    /// </summary>
    public void LogActiveWatches()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < mWatches.Count; ++i)
        {
            sb.AppendLine(mWatches[i].ToString());
        }
        Log.d(sb.ToString());
    }
}
