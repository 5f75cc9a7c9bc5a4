// Part of the Unity engine stand-in: art, sound and animation. They are blank placeholders that
// record what was asked of them. The Animator also plays the state a trigger leads to, from a
// table the start puts on its controller, so code that waits on a state's tag and time runs, and
// sends a state's animation event when it has played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        /// <summary>Nothing is drawn, so the picture has no bytes.</summary>
        public byte[] EncodeToJPG()
        {
            return new byte[0];
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played on this source, in order (stand-in record).</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            Played.Add(clip);
        }
    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; settable in the stand-in, as the clip asset would give it.</summary>
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        /// <summary>Stand-in only: the state each trigger leads to, as the asset's transitions would.</summary>
        public readonly Dictionary<string, AnimatorStateInfo> TriggerStates = new Dictionary<string, AnimatorStateInfo>();
    }

    public struct AnimatorStateInfo
    {
        private readonly string mName;
        private readonly string mTag;
        private readonly float mLength;
        internal float mNormalizedTime;

        /// <summary>Stand-in only: a state of the given name, tag and length in seconds; endEvent is the method its clip's animation event calls at its end.</summary>
        public AnimatorStateInfo(string name, string tag, float length, string endEvent = null)
        {
            mName = name;
            mTag = tag;
            mLength = length;
            mNormalizedTime = 0f;
            EndEvent = endEvent;
        }

        internal string EndEvent { get; }

        public float normalizedTime { get { return mNormalizedTime; } }
        internal float length { get { return mLength; } }

        public bool IsTag(string tag)
        {
            return mTag == tag;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Every trigger set, in order (stand-in record).</summary>
        public readonly List<string> Triggers = new List<string>();
        private readonly Dictionary<string, object> mParameters = new Dictionary<string, object>();
        private static readonly List<Animator> sEndEvents = new List<Animator>();
        private AnimatorStateInfo mState;
        private float mStateStart;
        private string mEndEvent;
        private float mEndAt;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            AnimatorStateInfo state;
            if (runtimeAnimatorController != null && runtimeAnimatorController.TriggerStates.TryGetValue(name, out state))
            {
                mState = state;
                mStateStart = Time.time;
                mEndEvent = state.EndEvent;
                mEndAt = Time.time + state.length;
                if (mEndEvent != null && !sEndEvents.Contains(this))
                {
                    sEndEvents.Add(this);
                }
            }
        }

        /// <summary>Sends each active animator's animation event whose state has played its length.</summary>
        internal static void SendEndEvents()
        {
            sEndEvents.RemoveAll(a => a.mDestroyed);
            foreach (var animator in sEndEvents.ToArray())
            {
                if (animator.mEndAt <= Time.time && animator.gameObject.activeInHierarchy)
                {
                    sEndEvents.Remove(animator);
                    animator.gameObject.SendMessage(animator.mEndEvent);
                }
            }
        }

        public void SetBool(string name, bool value)
        {
            mParameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object v;
            return mParameters.TryGetValue(name, out v) && v is bool && (bool)v;
        }

        public void SetInteger(string name, int value)
        {
            mParameters[name] = value;
        }

        public int GetInteger(string name)
        {
            object v;
            return mParameters.TryGetValue(name, out v) && v is int ? (int)v : 0;
        }

        /// <summary>The state entered by the last trigger until it has played once, then the default (no name, no tag).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (mState.length <= 0f)
            {
                return mState;
            }
            float t = (Time.time - mStateStart) / mState.length;
            if (t >= 1f)
            {
                mState = default(AnimatorStateInfo);
                return mState;
            }
            var info = mState;
            info.mNormalizedTime = t;
            return info;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> mValues = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            mValues[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return mValues.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its object straight toward the destination at its speed while enabled.</summary>
    public class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> sAgents = new List<NavMeshAgent>();
        private bool mHasDestination;

        public NavMeshAgent()
        {
            sAgents.Add(this);
        }

        public float speed { get; set; } = 3.5f;
        public int avoidancePriority { get; set; } = 50;
        public Vector3 destination { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            mHasDestination = true;
            return true;
        }

        internal static void MoveAll(float deltaTime)
        {
            sAgents.RemoveAll(a => a.mDestroyed);
            foreach (var agent in sAgents.ToArray())
            {
                if (agent.mHasDestination && agent.enabled && agent.gameObject != null && agent.gameObject.activeInHierarchy)
                {
                    agent.transform.position = Vector3.MoveTowards(agent.transform.position, agent.destination, agent.speed * deltaTime);
                }
            }
        }
    }
}
