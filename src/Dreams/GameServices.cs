using System;

namespace Dreams
{
	/// <summary>
	/// Services outside the game: the online save, and the phone's video player and share sheet.
	/// </summary>
	public static class GameServices
	{
		/// <summary>
		/// Posts the save through the Network queue and does not wait for its answer.
		/// </summary>
		public static void SaveGameOnline(string url, byte[] body)
		{
			Network.Post(response => { }, url, body, "Application/binary", null);
		}

		/// <summary>
		/// done is given true when the player skipped the video.
		/// </summary>
		public static void PlayVideo(string file, string skipLabel, Action<bool> done)
		{
			AndroidDevice.PlayVideo(file, skipLabel, done);
		}

		public static void SharePhoto(string path, string text)
		{
			AndroidDevice.Share(path, text);
		}

		public static void ShareFromStreamingAssets(string file, string text)
		{
			AndroidDevice.Share(file, text);
		}
	}
}
