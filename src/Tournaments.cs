/*
 * Keeps a cached list of server tournaments, stored as JSON in PlayerPrefs, and tracks the one the
 * player joined. The list loads lazily through CheckData on first access to All, Next,
 * LastCachedID or an OnUpdate subscription. Registration runs a server check, then a prestige,
 * then a register call that sets Current and arms the single shared StopWatch. When that watch
 * expires the reward becomes claimable, and ClaimReward marks the tournament finished. Listeners
 * on OnUpdate are notified after each of these changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using Dreams;
using UnityEngine;

/// <summary>
/// One tournament record built from a parsed JSON dictionary. Save writes the same keys back, so
/// the constructor and Save must stay in step.
/// </summary>
public class Tournament
{

	private int mID;
	private TournamentMode mMode;
	private DateTime mDeadLine;
	private string mTitle;
	private int mDuration;
	private bool mFinished;

	/// <summary>
	/// ID, Mode, Deadline, Title and Duration are required, and a missing key throws. The unboxing
	/// casts throw unless the values are boxed ints. Finished is optional and stays false when
	/// absent.
	/// </summary>
	public Tournament(Dictionary<string, object> data)
	{
		mID = (int)data ["ID"];
		mMode = (TournamentMode)(int)data ["Mode"];
		// The deadline arrives as an epoch-time string, which is the same form Save writes.
		mDeadLine = TimeStamp.FromEpochTime(data ["Deadline"] as string);
		mTitle = data ["Title"] as string;
		mDuration = (int)data ["Duration"];
        if (data.ContainsKey("Finished"))
        {
            mFinished = (bool)data["Finished"];
        }
	}

	public int ID { get { return mID; } }

	public TournamentMode Mode { get { return mMode; } }

	public DateTime Deadline { get { return mDeadLine; } }

	public string Title { get { return mTitle; } }

	public int Duration { get { return mDuration; } }

	public bool Finished { get { return mFinished; } }

	public void Finish()
	{
		mFinished = true;
	}

	/// <summary>
	/// Mode is written as its int value and Deadline as an epoch string, so the constructor can
	/// read them back.
	/// </summary>
	public void Save(ref Dictionary<string, object> output)
	{
		output["ID"] = mID;
		output ["Mode"] = (int)mMode;
		output ["Deadline"] = TimeStamp.ToEpochTime (mDeadLine).ToString ();
		output ["Title"] = mTitle;
		output ["Duration"] = mDuration;
		output ["Finished"] = mFinished;
	}

	public override string ToString ()
	{
		return string.Format ("{0}:{1}, deadline: {2}, mode:{3}, duration:{4}, finished:{5}", ID, Title, Deadline, Mode, Duration, Finished);
	}
}
public class StandingData
{
	public string name;
	public int stat;
	public int elap;
	public int rank;
	public int id;
	public int avat;
}
/// <summary>
/// All state is static and shared across the game.
/// </summary>
public static class Tournaments
{
	private const string ROOT_KEY = "Tournaments";
	private const string CACHE_KEY = "Cache";

	/// <summary>
	/// Null until CheckData first creates it.
	/// </summary>
	private static List<Tournament> mTournaments;
	private static DateTime mLastRegistration;
	private static int mTournamentID;
	private static Tournament mCurrent;
	/// <summary>
	/// Set when the joined tournament's watch expires and cleared by ClaimReward.
	/// </summary>
	private static bool mClaimReady;

	/// <summary>
	/// Only one watch exists at a time; SetWatchFor cancels the previous one.
	/// </summary>
	private static StopWatch mWatch = null;

	public static Tournament[] All
	{
		get { 
			CheckData ();
			return mTournaments.ToArray (); 
		}
	}

	public static DateTime LastRegistration { get { return mLastRegistration; } }

	public static Tournament Current
	{
		get { return mCurrent; }
	}

	public static Tournament Next
	{
		get {
            CheckData();
			// Returns the earliest future deadline among unfinished tournaments other than
			// Current, or null when there is none. Example: with Current due in 1h and another due
			// in 3h, it returns the 3h one.
			return mTournaments
                .Where(t => t.Deadline > DateTime.UtcNow)
                .Where(t => !t.Finished) //it must not be finished
                .OrderBy(t => t.Deadline).Where(t => t != mCurrent) //it must not be current
                .FirstOrDefault(); }
	}

	public static int LastCachedID
	{
		get
		{
            CheckData();
			// Returns 0 when the cache is empty, otherwise the highest ID.
			return mTournaments.Count == 0 ? 0 : mTournaments.Max(t => t.ID);
		}
	}

	private static event Action mOnUpdate;
	public static event Action OnUpdate
	{
		// Subscribing forces the cache to load first. PrepareForPrestige removes every subscriber.
		add { CheckData (); mOnUpdate += value; }
		remove { mOnUpdate -= value; }
	}

	/// <summary>
	/// Loads only once: later calls return immediately, even if the stored data was empty or
	/// broken. A parse failure is logged and leaves an empty list.
	/// </summary>
	private static void CheckData()
	{
		if (mTournaments != null)
			return;
		
		mTournaments = new List<Tournament> ();
		string data = PlayerPrefs.GetString(ROOT_KEY, string.Empty);
		if (data != string.Empty) {
			try {
				// saveNow is false because the data has just been read from storage.
				AddList (JSON.ToDictionary (data) [CACHE_KEY] as List<object>, false);	
			} catch (Exception e) {
				Log.ef ("[Tournaments] Exception while loading data from {0}\n{1}", data, e);
			}
		}
	}

	/***
	 * To add a list of dictionaries provided by a json string
	 **/
	public static void AddList(List<object> data, bool saveNow)
	{
		// mTournaments must already exist. Entries are appended, so duplicate IDs stay as separate
		// records. Each entry is built on its own, so a malformed one is logged and skipped
		// without dropping the rest.
		for(int i = 0; i < data.Count; i++)
		{
			try
			{
				Tournament t = new Tournament(data[i] as Dictionary<string, object>);
				mTournaments.Add (t);
				if(saveNow)
					Log.d("[Tournaments] Added tournament " + t);
			}
			catch(Exception e)
			{
				Log.e("[Tournaments] Could not create a tournament with exception " + e);
			}
		}
		// Arms the watch so listeners refresh when the next deadline passes, unless the joined
		// tournament's finish is being timed; a later SetWatchFor replaces it.
		if(mCurrent == null && Next != null && Next.Deadline > DateTime.UtcNow)
			SetWatchFor((float)(Next.Deadline - DateTime.UtcNow).TotalSeconds, NextTournamentDeadlinePassed);
		if(saveNow)
			SaveTournamentsCache();
	}

    /// <summary>
    /// Rewrites the whole cache under ROOT_KEY in the shape {Cache: [...]}, which is what CheckData
    /// reads back.
    /// </summary>
    private static void SaveTournamentsCache()
    {
        List<object> list = new List<object>();
        foreach (Tournament t in mTournaments)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            t.Save(ref data);
            list.Add(data);
        }

        Dictionary<string, object> output = new Dictionary<string, object>
        {
            { CACHE_KEY, list }
        };

        PlayerPrefs.SetString(ROOT_KEY, JSON.ToJson(output));
    }

	/// <summary>
	/// Guards run in order: a pending tournament must exist, the player must have prestiged at
	/// least once, and the user name must not be the default. Only then is the server asked. OK
	/// opens the tournament window, status 0 is treated as offline, and any other status shows a
	/// refusal dialog.
	/// </summary>
	public static void BeginRegistrationProcess()
	{
		if (Next == null)
		{
			Log.e ("[Tournament] There is no pending tournaments");
			return;
		}
		if (Statistic.GetValueInt (StatisticType.TotalPerestige) == 0) {
			Dialog.Show (DialogType.Dialog, "برای شرکت در مسابقات حداقل یکبار باید رستگار شوید.", null, true);
			return;
		}
		if (Player.Instance.UserName == "Player") {
			UIManager.Instance.UserNameChange.OpenWindow();
		return;
		}
		
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["player_id"] = Player.ID;
		data["tournament_id"] = Next.ID;

		Net.Post(GameServices.CheckTournamentRegistration, JSON.ToJson(data), delegate(Response response) 
		{
		if(response.StatusCode == HttpStatusCode.OK)
			{
			UIManager.Instance.PrestigeTournoment.OpenWindow();
			}
        else if (response.StatusCode == 0)
        {
            Dialog.Show(DialogType.Dialog, "برای شرکت در مسابقه باید آنلاین باشید.", null, true);
        }
        else
        {
			Dialog.Show (DialogType.Dialog, "شما مجاز به شرکت در مسابقه نیستید.", null, true);
        }
		});


		}
		


	/// <summary>
	/// Called after the player confirms the prestige. It expects Next to exist.
	/// </summary>
	public static void UserApprovedPrestige()
	{
		
		
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["player_id"] = Player.ID;
		// The tournament is taken before prestige and kept for the server's reply.
		Tournament next = Next;
		data["tournament_id"] = next.ID;
		
		// Registration is posted only from the prestige completion callback, so the prestige
		// always happens first.
		Prestige.Execute(()=>{
			Net.Post(GameServices.RegisterInTournament, JSON.ToJson(data), delegate(Response response) 
			         {
				if (response.StatusCode == HttpStatusCode.OK)
				{
					// On OK, Current becomes the captured tournament, and the watch is re-armed
					// for its Duration in seconds, replacing any deadline watch.
					mTournamentID = next.ID;
					mLastRegistration = DateTime.Now;
				mCurrent = next;
            SetWatchFor(Current.Duration, () => ParticipatingTournamentFinished());
            // The one-hour warning is scheduled only when Duration is at least 3600 s. Example:
            // Duration 7200 schedules it 3600 s from now.
            if(mCurrent.Duration >= 3600)
						Notification.Schedule ("TournamentFinishing", "تنها یک ساعت تا پایان مسابقه باقی مانده است!", mCurrent.Duration - 60 * 60);
					Notification.Schedule("TournamentFinished", "مسابقه به پایان رسید! جایزه خود را دریافت کنید", mCurrent.Duration);
            GameManager.Instance.TournamentStart();
					Debug.Log("Register Tournoment Done");
					FireUpdateEvent ();
				}
				else
				{
					Dialog.Show(DialogType.Dialog, "شما مجاز به شرکت در این تورنومنت نیستید.", null, true);
				}
			});

			Debug.Log("prestige Done");
		});
		
	}

	/// <summary>
	/// Drops every OnUpdate subscriber at once, so listeners must subscribe again afterwards.
	/// </summary>
	public static void PrepareForPrestige()
	{
		mOnUpdate = null;
	}

	public static bool ClaimAvailable { get { return mClaimReady; } }

	private static void ParticipatingTournamentFinished()
	{
		mClaimReady = true;
		FireUpdateEvent ();
	}

	/// <summary>
	/// Expects a current tournament. It marks it finished and saves the cache before clearing
	/// Current, so Next will not offer it again, even after a reload. The rank picks the reward row
	/// through GetPrizeIndex.
	/// </summary>
	public static void ClaimReward(int rank)
	{
        int tid = mCurrent.ID;
        mCurrent.Finish();
        SaveTournamentsCache();
		mClaimReady = false;
        mCurrent = null;
        TournomentRank row = TournomentData.Instance.RankReward[TournomentData.GetPrizeIndex(rank)];
		Player.RewardTournament (row.TounomentReward, row.GemReward,row.PerestigePotion,rank);
		EventManager.RecordTournamentRankScore (tid, rank);
		FireUpdateEvent ();
	}

	private static void SetWatchFor(float duration, Action callback)
	{
		if(mWatch != null)
			mWatch.Cancel();
		// The duration is truncated to whole seconds before the StopWatch is created.
		mWatch = new StopWatch ("Tournament", (int)duration, delegate(StopWatch watch) {
			callback();
		});
	}

	private static void NextTournamentDeadlinePassed()
	{
		FireUpdateEvent ();
	}
	public static void FireUpdateEvent()
	{
		if (mOnUpdate != null)
			mOnUpdate ();
	}

	/// <summary>
	/// Each call adds new handlers to GameManager's events and removes none of the earlier ones.
	/// </summary>
	public static void GameStarted()
	{
		FireUpdateEvent ();
		GameManager.Instance.OnStageChanged += delegate(Stage prevStage, Stage newStage) {
			UpdateTournamentProgress(TournamentMode.StageLevel);
		};
		GameManager.Instance.OnHeroUpgraded += delegate(Hero hero, int prevLevel) {
			UpdateTournamentProgress(TournamentMode.HeroLevelSum);
		};
	}

	/// <summary>
	/// Saves game data only when the event matches the current tournament's mode. For example, a
	/// hero upgrade during a StageLevel tournament is ignored.
	/// </summary>
	private static void UpdateTournamentProgress(TournamentMode mode)
	{
		if (Current == null)
			return;
		if (Current.Mode != mode)
			return;
		GameManager.DataStore.Save();
	}

	/// <summary>
	/// Restores the joined tournament after a load and requires the cache to be loaded. A
	/// passedTime of -1 means elapsed time is measured from the registration time. Remaining time
	/// is at least 1 s: Duration 3600 with 4000 s passed gives 1, so an overdue tournament finishes
	/// almost at once.
	/// </summary>
	public static void LoadSavedData(int id, int regTime, int passedTime)
	{		
		mTournamentID = id;
		mLastRegistration = TimeStamp.FromEpochTime(regTime);
		mCurrent = mTournaments.FirstOrDefault (t => t.ID == mTournamentID);

		if (mCurrent == null)
		{
			//There is no tournament to wait for
			return;
		}
		if(passedTime != -1)
		{
			SetWatchFor(Mathf.Max(1, mCurrent.Duration - passedTime), ParticipatingTournamentFinished);
		}
		else
		{
			// Elapsed seconds come from an epoch difference. Example: registering 900 s ago with
			// Duration 3600 leaves 2700.
			int totalSeconds = TimeStamp.ToEpochTime(DateTime.Now) - TimeStamp.ToEpochTime(mLastRegistration);
			int remaining = Mathf.Max(1, mCurrent.Duration - totalSeconds);
			SetWatchFor(remaining, ParticipatingTournamentFinished);
		}
	}

	public static float RemainingTime
	{
		get
		{
			// Returns 0 when no watch has been started.
			return mWatch != null ? mWatch.RemainingSeconds : 0;
		}
	}
}
