// Stand-in for CinemaDirector's cut-scene player: there are no tracks to play, so Play only runs the
// cut-scene's clock on the frame loop until Duration has passed. Only the members the game uses.
using System;
using UnityEngine;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds, as the scene sets it.
        /// </summary>
        public float Duration;

        public float RunningTime { get { return mRunningTime; } }
        public bool IsPlaying { get { return mPlaying; } }

        private float mRunningTime;
        private bool mPlaying;

        public void Play()
        {
            mRunningTime = 0f;
            mPlaying = true;
        }

        void Update()
        {
            if (!mPlaying) return;
            mRunningTime += Time.deltaTime;
            if (mRunningTime >= Duration)
            {
                mRunningTime = Duration;
                mPlaying = false;
            }
        }
    }

    public class CutsceneEventArgs : EventArgs
    {
    }

    public class ShotEventArgs : EventArgs
    {
    }
}
