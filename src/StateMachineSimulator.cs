/*
 * Brings a cyclic state up to the current time. Starting from the state that began at time, it
 * steps through stateDurations in order and wraps to 0. It stops when the elapsed seconds run out
 * or a state with a negative duration is reached.
 */
using System;
using System.Linq;

public static class StateMachineSimulator
{
    static void AdvanceState(ref int state, int totalCount)
    {
        state += 1;
        if (state == totalCount) state = 0;
    }

    public static void SimulateStateChangesWithTime(int[] stateDurations, ref int state, ref int time, out int remainingTime)
    {
        remainingTime = 0;
        var epochNow = TimeStamp.NowFromEpoch;
        var timePastAfterState = epochNow - time;
        // Example with durations [10, 5], state 0 and 12 seconds elapsed: state 1 starts at time +
        // 10, 2 seconds pass in it, and remainingTime is 3.
        while (timePastAfterState > 0 && stateDurations[state] >= 0)
        {
            int consumed = stateDurations[state];
            if (timePastAfterState >= stateDurations[state])
            {
                time += stateDurations[state];
                AdvanceState(ref state, stateDurations.Length);
            }
            else
            {
                remainingTime = stateDurations[state] - timePastAfterState;
            }
            // After a move, states of zero length are skipped at once.
            timePastAfterState = Math.Max(timePastAfterState - consumed, 0);
            while (stateDurations[state] == 0) AdvanceState(ref state, stateDurations.Length);

        }
    }
}
