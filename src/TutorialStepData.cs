/*
 * Inspector-set data for one tutorial step: its condition and button, animation flag, text and
 * hide time.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class TutorialStepData
{
	//Name of a step
	public string StepName;

	public TutorialStepCondition Condition;

    public Button ButtonClickCondition;
	public string AnimationBool;

	public string ExplainText;

	public float TimeForHide;
}
