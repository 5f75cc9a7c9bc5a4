/*
 * Runs one tutorial step: it shows the step through the UI manager's tutorial view and waits for
 * its completion condition, which is a button click, three generic touches or a timed delay.
 * Execute subscribes the listener that matches the condition. JobsDone removes that listener and
 * tells the parent sequence the step is finished. The click handlers and the timer coroutine all
 * end by calling JobsDone.
 */
using UnityEngine;
using System.Collections;


public class TutorialStep
{
    private TutorialSequence mParent;
    private TutorialStepData mData;
    /// <summary>
    /// Counts touches while the condition is GenericClick; the step completes on the touch that
    /// brings it to exactly 3.
    /// </summary>
    private int mClickCount = 0;


    public TutorialStep(TutorialSequence parent, TutorialStepData definition)
    {
        mParent = parent;
        mData = definition;
    }

    public string AnimationBool
    {
        get { return mData.AnimationBool; }
    }

    public string Explanation
    {
        get { return mData.ExplainText; }
    }

    /// <summary>
    /// Not stored: the parent sequence is asked for this step's position on every read.
    /// </summary>
    public int StepIndex
    {
        get { return mParent.GetStepIndex(this); }
    }

    #region Public Functions

    public void Execute()
    {
        Singleton<UIManager>.Instance.UITuterialManger.Show(this);

        // Only these three conditions subscribe anything; for any other condition the step stays
        // shown until something calls JobsDone directly.
        if (mData.Condition == TutorialStepCondition.ButtonClick)
        {
            mData.ButtonClickCondition.onClick.AddListener(OnButtonClick);
        }
        else if (mData.Condition == TutorialStepCondition.GenericClick)
        {
            Singleton<InputManager>.Instance.OnTouchDown += OnClick;
        }
        else if (mData.Condition == TutorialStepCondition.Timed)
        {
            // TutorialStep is not a MonoBehaviour, so it cannot run a coroutine itself and borrows
            // the TutorialManager singleton to host the timer.
            Singleton<TutorialManager>.Instance.StartCoroutine(TimeCallback(mData.TimeForHide));
        }
    }

    /// <summary>
    /// Unsubscribes before notifying the parent, so the finished step no longer reacts to clicks;
    /// the Timed case has no listener to remove.
    /// </summary>
    public void JobsDone()
    {
        if (mData.Condition == TutorialStepCondition.ButtonClick)
        {
            mData.ButtonClickCondition.onClick.RemoveListener(OnButtonClick);
        }
        else if (mData.Condition == TutorialStepCondition.GenericClick)
        {
            Singleton<InputManager>.Instance.OnTouchDown -= OnClick;
        }
        mParent.StepFinished();
    }
    #endregion

    #region Privates
    IEnumerator TimeCallback(float duration)
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the delay still elapses while game
        // time is paused or slowed.
        yield return new WaitForSecondsRealtime(duration);

        JobsDone();
    }

    void OnClick(Vector2 pos)
    {

        // The ButtonClick branch is reached through OnButtonClick and completes on the first
        // press.
        if (mData.Condition == TutorialStepCondition.ButtonClick)
        {
            JobsDone();
        }
        else if (mData.Condition == TutorialStepCondition.GenericClick)
        {
            ++mClickCount;

            if (mClickCount == 3)
                JobsDone();
        }
    }

    void OnButtonClick()
    {
        // The position is ignored by OnClick, so a zero vector is passed.
        OnClick(new Vector2(0, 0));
    }
    #endregion
}
