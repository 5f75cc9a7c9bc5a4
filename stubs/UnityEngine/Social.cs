// Part of the Unity engine stand-in: Social and UnityEngine.SocialPlatforms, which a sign-in
// plugin fills by setting Social.Active. With none set, the local user cannot sign in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private sealed class SignedOut : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public string id { get { return ""; } }

            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }
        }

        public static ISocialPlatform Active { get; set; } = new SignedOut();

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }
    }
}
