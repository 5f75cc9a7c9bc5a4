/*
 * Coordinates the tutorial sequences set in the inspector. Each sequence listens for its own game
 * event, and SequenceActivated lets only one run at a time. Refresh sets the UI buttons and the
 * fairy's flight pass from the sequence states. Saved data lists sequences that were finished or
 * in progress. Startup marks those finished and starts listening for the rest, and the object
 * deactivates itself once none remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>, IDataClient
{
	public GameObject[] ActiveButtonList;
	public TutorialSequence[] Sequences;

	/// <summary>
	/// Filled by LoadData and applied in Startup, so LoadData must run first.
	/// </summary>
	private List<string> mFinishedTutorial = new List<string>();

	/// <summary>
	/// Sequences build their step objects here, before any of them can execute.
	/// </summary>
	void Awake()
    {
		foreach (TutorialSequence seq in Sequences)
			seq.Initialize();
    }

	public bool IsRunning(TutorialSequences name)
	{
		return GetSequence(name).State == SequenceState.InProgress;
	}

	public TutorialSequence GetSequence(TutorialSequences name)
	{
		// First throws when no sequence has the given name.
		return Sequences.First(seq => seq.Name == name);
	}

	public TutorialSequence GetActiveSequence()
	{
		return Sequences.FirstOrDefault(seq => seq.State == SequenceState.InProgress);
	}

	public void SkipTutorial()
	{
		// A step on the screen is hidden first.
		if (GetActiveSequence() != null)
			UIManager.Instance.UITuterialManger.HideCurrentStep();
		foreach (TutorialSequence seq in Sequences)
		{
			// StepFinished(true) takes the loading branch, marking the sequence finished without
			// running further steps.
			seq.StepFinished(true);
			seq.StopListening();
		}
		CheckAnySequenceRemains();
	}

	void TutorialFinished()
	{
		gameObject.SetActive(false);
	}

	public bool CheckAnySequenceRemains()
	{
		Refresh ();
		// Any sequence not yet finished keeps the tutorial alive.
		bool anyRemains = Sequences.FirstOrDefault(seq => seq.State != SequenceState.Finished) != null;
		if(!anyRemains)
			TutorialFinished();
		return anyRemains;
	}

	public void ListenForOpportunities()
	{
		if(!CheckAnySequenceRemains())
			return;
		
		foreach (TutorialSequence seq in Sequences)
			if (seq.State != SequenceState.Finished)
				seq.ListenForOpportunity();
	}

	/// <summary>
	/// One sequence runs at a time: the others stop listening until it finishes.
	/// </summary>
	public void SequenceActivated(TutorialSequence activeSequence)
	{
		// A second sequence reaching its opportunity while one runs is ignored and keeps
		// listening.
		if (GetActiveSequence() != null)
			return;
		foreach (TutorialSequence seq in Sequences)
			seq.StopListening();
		activeSequence.Execute();
		Refresh();
	}
	/// <summary>
	/// Sequences are applied in array order, so a later sequence overrides an earlier one's button
	/// changes. Example: with BuyAHero finished, all buttons end up on, even though ArashUpgrade
	/// left only the first. ActiveButtonList needs at least one entry.
	/// </summary>
	public void Refresh()
	{

		// Reset once; only BuyAHero being started or done turns it back on.
		Fairy.Instance.FlightPass = false ;
		foreach (TutorialSequence seq in Sequences) 
		{
			print(seq.Name + ":   " + seq.State);
			if (seq.Name == TutorialSequences.Shooting) 
			{
				if(seq.State == SequenceState.InProgress)
				{
					foreach(var button in ActiveButtonList)
					{
						button.SetActive(false);
					}
				}

			} 
			else if (seq.Name == TutorialSequences.ArashUpgrade) 
			{
				if(seq.State == SequenceState.Finished || seq.State == SequenceState.InProgress)
				{
					foreach(var button in ActiveButtonList)
					{
						button.SetActive(false);
					}
					ActiveButtonList[0].SetActive(true);
				}
			} 
			else if (seq.Name == TutorialSequences.BuyAHero) 
			{
				if(seq.State == SequenceState.Finished || seq.State == SequenceState.InProgress)
				{
					Fairy.Instance.FlightPass = true ;
					foreach(var button in ActiveButtonList)
					{
						button.SetActive(true);
					}
				}
			}
		}

	}

	void IDataClient.LoadDefaults()
	{
	}

	void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data)
	{
		// The SequenceNames key must be present. Names are kept as strings and matched to
		// sequences in Startup.
		List<object> savedSequenceNames = data["SequenceNames"] as List<object>;
		foreach (object curSeq in savedSequenceNames)
		{
			mFinishedTutorial.Add(curSeq as string);
		}
	}

	void IDataClient.SaveData(ref Dictionary<string, object> data)
	{
		List<object> savedSequenceNames = new List<object>();  
		foreach (TutorialSequence curSeq in Sequences)
		{
			// In-progress sequences are saved too, so on reload they count as finished.
			if (curSeq.State == SequenceState.Finished || curSeq.State == SequenceState.InProgress)
			{
				savedSequenceNames.Add(curSeq.Name.ToString());
			}
		}
		data["SequenceNames"] = savedSequenceNames;
	}

	void IDataClient.Startup()
	{
		foreach (string saveSeq in mFinishedTutorial)
		{
			// Each saved sequence is marked finished through the loading path, which shows no UI.
			Sequences.FirstOrDefault(seq => seq.Name.ToString() == saveSeq).StepFinished(true);
		}

		if(CheckAnySequenceRemains())
			ListenForOpportunities();
	}
}
