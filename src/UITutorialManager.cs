using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current tutorial step: its explanation and the pointer animation that its
/// AnimationBool names.
/// </summary>
public class UITutorialManager : MonoBehaviour
{
    public GameObject Panel;
    public Text ExplanationText;
    public Text StepText;
    public Animator PointerAnimator;

    private TutorialStep mCurrentStep;

    public void Show(TutorialStep step)
    {
        mCurrentStep = step;
        Panel.SetActive(true);
        ExplanationText.text = step.Explanation;
        // Steps are counted from 1 for the player.
        StepText.text = (step.StepIndex + 1).ToString();
        PointerAnimator.SetBool(step.AnimationBool, true);
    }

    /// <summary>
    /// Hides the given step, the last of its sequence.
    /// </summary>
    public void Reset(TutorialStep step)
    {
        PointerAnimator.SetBool(step.AnimationBool, false);
        Panel.SetActive(false);
        mCurrentStep = null;
    }

    /// <summary>
    /// Hides the step being shown, before the next step of the sequence shows.
    /// </summary>
    public void HideCurrentStep()
    {
        Reset(mCurrentStep);
    }
}
