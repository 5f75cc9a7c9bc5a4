// Part of the Unity engine stand-in: Transform (the object tree and its placement) and
// RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        private Vector3 mLocalPosition;
        private Quaternion mLocalRotation = Quaternion.identity;
        private Vector3 mLocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        private Vector3 TransformPoint(Vector3 point)
        {
            // The accumulated per-axis scale is applied before the world rotation, which matches
            // Unity's matrix only while non-uniform scales and rotations are not combined down the
            // tree.
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        internal Transform root
        {
            get
            {
                var t = this;
                while (t.mParent != null)
                {
                    t = t.mParent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException from the list here, where
            // Unity throws a UnityException.
            return mChildren[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == mParent)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = parent;
            if (parent != null)
            {
                parent.mChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                mLocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            EngineLoop.Refresh(mGameObject);
        }

        /// <summary>Re-parents keeping the local values, with no lifecycle calls (for Instantiate).</summary>
        internal void SetParentSilently(Transform parent)
        {
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = parent;
            if (parent != null)
            {
                parent.mChildren.Add(this);
            }
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        /// <summary>Turns about the object's own axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            mLocalRotation = mLocalRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Both are plain stored values in this stub and never move localPosition, unlike Unity,
        /// where setting anchoredPosition moves the object.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }

        internal RectTransform()
        {
        }
    }
}
