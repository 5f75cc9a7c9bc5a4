using System;

namespace Dreams
{
	public enum AdType
	{
		Video
	}

	public enum AdState
	{
		Shown,
		Failed,
		Processing,
		NotAvailable
	}

	/// <summary>
	/// One request to show an ad. The plugin resolves it once, and the state is handed to the
	/// requester's callback.
	/// </summary>
	public class Ad
	{
		private AdType mType;
		private string mID;
		private AdState mState;
		private Action<Ad> mOnResolved;

		public Ad(AdType type, Action<Ad> onResolved)
		{
			mType = type;
			mOnResolved = onResolved;
		}

		public AdType Type { get { return mType; } }
		public string ID { get { return mID; } }
		public AdState State { get { return mState; } }

		public void SetID(string id)
		{
			mID = id;
		}

		public void Resolve(AdState state)
		{
			mState = state;
			if (mOnResolved != null)
				mOnResolved(this);
		}
	}

	/// <summary>
	/// Hands ads to the installed plugin; with no plugin there is no ad.
	/// </summary>
	public static class Advertisement
	{
		private static AdvertisementPlugin mPlugin;

		internal static void Install(AdvertisementPlugin plugin)
		{
			mPlugin = plugin;
		}

		public static bool Has(AdType adType)
		{
			return mPlugin != null && mPlugin.Has(adType);
		}

		public static void Present(Ad ad)
		{
			if (mPlugin == null)
				ad.Resolve(AdState.NotAvailable);
			else
				mPlugin.Present(ad);
		}
	}
}
