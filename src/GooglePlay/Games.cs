/*
 * Configures Google Play Games with saved games enabled on Awake. On Start, it signs in the local
 * user on an Android device, or skips sign-in elsewhere, and stores the result in static state.
 * Either way, FireInitEvent marks the class initialized and runs the queued OnInitialized
 * handlers.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace GooglePlay{  
	public class Games : MonoBehaviour{
		
		public static string ID {get{ return mID; }}
		public static bool Initialized {get{return mInitialized;}}
		public static bool Authenticated {get{return mAuthenticated;}}

		private static string mID;
		private static bool mInitialized;
		private static bool mAuthenticated;

        private static event Action mOnInitialized;
		public static event Action OnInitialized
		{
			add
			{
				// Once initialization has fired, new subscribers are invoked at once, so each one
				// is called exactly once whether it subscribes before or after initialization.
				if (mInitialized) 
				{
					value();
				}
				else
				{
					mOnInitialized += value;
				}
			}
			remove
			{
				mOnInitialized -= value;
			}
		}

		void Awake()
		{
			var config = new
				GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
					.EnableSavedGames()
					.Build();
			PlayGamesPlatform.InitializeInstance(config);

			// Activate the Google Play Games platform
			PlayGamesPlatform.Activate();
		}

		// Use this for initialization
		void Start () {
			if (Application.platform == RuntimePlatform.Android && !Application.isEditor)
			{
				Social.localUser.Authenticate(success => {
					mAuthenticated = success;
					if (mAuthenticated)
					{
						mID = ((PlayGamesLocalUser)Social.localUser).id;
					}
					FireInitEvent();
				});
			}
			else
			{
				mAuthenticated = false;
				mID = string.Empty;
				FireInitEvent();
			}
		}
		
		private void FireInitEvent()
		{
			mInitialized = true;
			if (mOnInitialized != null) mOnInitialized();
			// Clearing the handlers means each queued handler runs once; later subscriptions take
			// the immediate path because mInitialized is already true.
			mOnInitialized = null;
		}
	}
}
