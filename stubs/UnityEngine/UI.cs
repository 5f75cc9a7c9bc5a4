// Part of the Unity engine stand-in: the UI controls (UnityEngine.UI) and UnityEvent
// (UnityEngine.Events). They hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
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

        public void RemoveAllListeners()
        {
            mListeners.Clear();
        }

        public void Invoke()
        {
            foreach (var listener in mListeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            mListeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            mListeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            mListeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in mListeners.ToArray())
            {
                listener(arg0);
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
        public bool raycastTarget { get; set; } = true;
        public Material material { get; set; }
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
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        private float mFillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; }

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

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float mValue;
        private float mMinValue;
        private float mMaxValue = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return mMinValue; }
            set { mMinValue = value; this.value = mValue; }
        }

        public float maxValue
        {
            get { return mMaxValue; }
            set { mMaxValue = value; this.value = mValue; }
        }

        public float value
        {
            get { return mValue; }
            set
            {
                float v = Mathf.Clamp(value, mMinValue, mMaxValue);
                if (v != mValue)
                {
                    mValue = v;
                    onValueChanged.Invoke(v);
                }
            }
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

    public abstract class LayoutGroup : Behaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public class Shadow : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow
    {
    }
}
