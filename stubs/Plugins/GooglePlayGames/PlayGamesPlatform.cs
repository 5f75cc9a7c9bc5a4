// Stand-in for the Google Play Games sign-in SDK: there is no Google account on this machine, so
// signing in always answers that no account is signed in. Only the members that GooglePlay.Games and
// src/GooglePlayGames use.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Activate makes it Unity's Social platform, so Social.localUser signs in through its client.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesClientConfiguration mConfiguration;
        private static PlayGamesPlatform mInstance;

        private PlayGamesLocalUser mLocalUser;
        private IPlayGamesClient mClient;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            mClient = PlayGamesClientFactory.GetPlatformPlayGamesClient(configuration);
            mLocalUser = new PlayGamesLocalUser(mClient);
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            mConfiguration = configuration;
        }

        public static void Activate()
        {
            if (mInstance == null)
                mInstance = new PlayGamesPlatform(mConfiguration);
            Social.Active = mInstance;
        }

        public ILocalUser localUser
        {
            get { return mLocalUser; }
        }
    }

    public class PlayGamesUserProfile : IUserProfile
    {
        private string mPlayerId;

        internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
            mPlayerId = playerId;
        }

        public string id
        {
            get { return mPlayerId; }
        }
    }

    /// <summary>
    /// Never signed in, so its id stays empty.
    /// </summary>
    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        private IPlayGamesClient mClient;

        internal PlayGamesLocalUser(IPlayGamesClient client)
            : base(string.Empty, string.Empty, string.Empty)
        {
            mClient = client;
        }

        public void Authenticate(Action<bool> callback)
        {
            mClient.Authenticate(callback);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Saved games are never reached, so the configuration carries nothing.
    /// </summary>
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
    }

    /// <summary>
    /// The editor's client: nothing to sign in to.
    /// </summary>
    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }
    }
}

namespace GooglePlayGames.Native
{
    /// <summary>
    /// The phone's client: the Android side has no Google account signed in.
    /// </summary>
    public class NativeClient : IPlayGamesClient
    {
        public NativeClient(PlayGamesClientConfiguration configuration, GooglePlayGames.Android.AndroidClient androidClient)
        {
        }

        public void Authenticate(Action<bool> callback)
        {
            GooglePlayGames.OurUtils.Logger.d("Sign-in: no Google Play account is signed in.");
            callback(false);
        }
    }
}

namespace GooglePlayGames.Android
{
    public class AndroidClient
    {
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static void d(string msg)
        {
            Debug.Log("[Play Games Plugin] " + msg);
        }
    }
}
