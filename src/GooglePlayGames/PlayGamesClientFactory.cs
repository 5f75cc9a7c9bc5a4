/*
 * Picks the Play Games client by platform: a DummyClient inside the Unity editor, and otherwise a
 * NativeClient built from the configuration and an AndroidClient.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native;
using UnityEngine;

namespace GooglePlayGames
{
    class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient(
            PlayGamesClientConfiguration config)
        {
            if (Application.isEditor)
            {
                GooglePlayGames.OurUtils.Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                return new DummyClient();
            }
            else
            {
                GooglePlayGames.OurUtils.Logger.d("Creating Android IPlayGamesClient Client");
                return new GooglePlayGames.Native.NativeClient(config, new GooglePlayGames.Android.AndroidClient());
            }
        }
    }
}
