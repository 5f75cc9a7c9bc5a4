/*
 * One tutorial sequence. Initialize wraps each inspector TutorialStepData in a TutorialStep.
 * ListenForOpportunity subscribes to the GameManager event matching Name, and when that
 * opportunity arrives the sequence asks TutorialManager to activate it. Execute runs the steps in
 * order. Each StepFinished call either runs the next step or, after the last one, marks the
 * sequence finished and lets the manager resume listening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialSequence
{
	public string EditorTitle;
	public TutorialSequences Name;

	public TutorialStepData[] Steps;

	private List<TutorialStep> mSteps = new List<TutorialStep>();
	/// <summary>
	/// Set to -1 before the first step; ExecuteNextStep increments it before use.
	/// </summary>
	private int mCurrentStepIndex;
	/// <summary>
	/// Only Execute and StepFinished change it.
	/// </summary>
	private SequenceState mState;

	public SequenceState State 
	{
		get { return mState; }
	}

	public void Initialize()
	{
		foreach (TutorialStepData step in Steps)
		{
			mSteps.Add(new TutorialStep(this, step));
		}
	}

	public int GetStepIndex(TutorialStep step)
	{
		return mSteps.IndexOf(s => s == step);
	}

	/// <summary>
	/// Set step index to -1 and execute the next step, which makes the first one active
	/// </summary>
	public void Execute()
	{
		mState = SequenceState.InProgress;

		mCurrentStepIndex = -1;
		ExecuteNextStep();
	}

	public void ListenForOpportunity()
	{
		// Unsubscribes first, so repeated calls never leave the handler attached twice.
		StopListening();
		switch (Name)
		{
		case TutorialSequences.Shooting:
			GameManager.Instance.OnGameStarted += OpportunityArrived;
			break;
		case TutorialSequences.ArashUpgrade:
			GameManager.Instance.OnCoinChanged += OnCoinChanged;
			break;
		case TutorialSequences.FirstBoss:
			GameManager.Instance.OnWaveChanged += OnWaveChanged;
			break;
		case TutorialSequences.FirsBossKill:
			GameManager.Instance.OnStageChanged += OnStageChanged;
			break;
		case TutorialSequences.FirstBossLoss:
			GameManager.Instance.OnBossKillFailed += OnBossKillFailed;
			break;
		case TutorialSequences.BuyAHero:
			GameManager.Instance.OnCoinChanged += OnCoinChanged;
			break;
		}
	}

	public void StopListening()
	{
		// Must mirror ListenForOpportunity case by case, so every handler added there can be
		// removed.
		switch (Name)
		{
		case TutorialSequences.Shooting:
			GameManager.Instance.OnGameStarted -= OpportunityArrived;
			break;
		case TutorialSequences.ArashUpgrade:
			GameManager.Instance.OnCoinChanged -= OnCoinChanged;
			break;
		case TutorialSequences.FirsBossKill:
			GameManager.Instance.OnStageChanged -= OnStageChanged;
			break;
		case TutorialSequences.FirstBoss:
			GameManager.Instance.OnWaveChanged -= OnWaveChanged;
			break;
		case TutorialSequences.FirstBossLoss:
			GameManager.Instance.OnBossKillFailed -= OnBossKillFailed;
			break;
		case TutorialSequences.BuyAHero:
			GameManager.Instance.OnCoinChanged -= OnCoinChanged;
			break;
		}
	}

	/// <summary>
	/// Only a boss fight that failed without being cancelled counts.
	/// </summary>
	private void OnBossKillFailed(bool cancelled)
	{
		if(!cancelled)
			OpportunityArrived();
	}
	
	private void OnStageChanged(Stage prevStage, Stage newStage)
	{
		// A stage change with no previous stage is skipped, so only moving on from a stage counts.
		if (prevStage != null)
		{
			OpportunityArrived();
		}
	}
	
	private void OnWaveChanged(Wave prevWave, Wave newWave)
	{
		if (newWave.IsBossWave())
		{
			OpportunityArrived();
		}
	}

	/// <summary>
	/// ArashUpgrade fires once coins cover the price of attack upgrade level 2. BuyAHero fires once
	/// coins cover the first hero's base cost from HeroData.
	/// </summary>
	private void OnCoinChanged(Currency prevCredit, Currency newCredit)
	{
		if (Name == TutorialSequences.ArashUpgrade)
		{
			if (newCredit.Covers(Arash.Instance.GetAttackUpgradePrice(2)))
			{
				OpportunityArrived();
			}
        }else if (Name == TutorialSequences.BuyAHero)
        {
            Number price = GameManager.Instance.gameObject.GetComponent<InputData.HeroData>().Heroes[0].BaseCost;
            if (newCredit.Covers(Currency.CoinSack(price)))
            {
                OpportunityArrived();
            }
        }
    }

    private void OpportunityArrived()
	{
		TutorialManager.Instance.SequenceActivated(this);
	}

	/// <summary>
	/// With isloading set, or on an already finished sequence, it only marks the sequence finished,
	/// with no UI. Otherwise, with 3 steps, the calls at index 0 and 1 run steps 1 and 2. The call
	/// at index 2 finishes the sequence, resets the UI on the last step and hands listening back to
	/// the manager.
	/// </summary>
	public void StepFinished(bool isloading = false)
	{
		if(!isloading && mState != SequenceState.Finished)
		{
			if(mCurrentStepIndex >= Steps.Length - 1)
			{
				mState = SequenceState.Finished;
				UIManager.Instance.UITuterialManger.Reset(mSteps[mSteps.Count - 1]);
				// Runs after the state is set to Finished, so this sequence is skipped when
				// listeners are re-armed.
				TutorialManager.Instance.ListenForOpportunities();
			}
			else
			{
				UIManager.Instance.UITuterialManger.HideCurrentStep();
				ExecuteNextStep();
			}
		}
		else
		{
			mState = SequenceState.Finished;
		}
	}

	private void ExecuteNextStep()
	{
		mCurrentStepIndex++;
		mSteps[mCurrentStepIndex].Execute();
	}
}
