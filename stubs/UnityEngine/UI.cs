// Part of the Unity engine stand-in: the UI controls (UnityEngine.UI) and UnityEvent
// (UnityEngine.Events). They hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            mListeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            mListeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (var listener in mListeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        private string mText = "";

        public string text
        {
            get { return mText; }
            set { mText = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        private float mFillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>The value is kept between 0 and maxValue.</summary>
    public class Slider : Selectable
    {
        private float mValue;
        private float mMaxValue = 1f;

        public float maxValue
        {
            get { return mMaxValue; }
            set { mMaxValue = value; mValue = Mathf.Clamp(mValue, 0f, mMaxValue); }
        }

        public float value
        {
            get { return mValue; }
            // The lower bound is fixed at 0, and no onValueChanged event fires in this stub,
            // unlike Unity's Slider, whose minValue can be set and whose value change raises
            // onValueChanged.
            set { mValue = Mathf.Clamp(value, 0f, mMaxValue); }
        }
    }

    public class InputField : Selectable
    {
        private string mText = "";

        public string text
        {
            get { return mText; }
            set { mText = value ?? ""; }
        }
    }

    public class GridLayoutGroup : Behaviour
    {
    }

    public class Outline : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}
