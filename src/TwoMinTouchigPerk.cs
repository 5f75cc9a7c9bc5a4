/*
 * A two-minute perk that fires 30 shots per second through Arash.PrepareShoot while a touch is
 * held. Update only runs while the component is enabled, which Activate and DeActivate switch on
 * and off. The touch-down handler resets the timing for each new touch.
 */
using System;
using System.Collections;
using UnityEngine;

public class TwoMinTouchigPerk : Perk
{
    public TwoMinTouchigPerk() : base(Perks.TwoMinTouch, 2 * 60)
    {
    }

    private void Start()
    {
        Singleton<InputManager>.Instance.OnTouchDown += Instance_OnTouchDown;
        // Stays disabled until Activate, so Update does not run between activations.
        enabled = false;
    }

    int mStartTouchTime;
    int mCount;
    void Instance_OnTouchDown(Vector2 pos)
    {
        mStartTouchTime = Environment.TickCount;
        mCount = 0;
    }

    protected sealed override IEnumerator Activate()
    {
        enabled = true;
        Singleton<UIManager>.Instance.FxManager.SetPowerOfTouchFx(true);
        yield break;
    }

    protected sealed override void DeActivate()
    {
        Singleton<UIManager>.Instance.FxManager.SetPowerOfTouchFx(false);
        enabled = false;
    }

    void Update()
    {
        if (!InputManager.IsTouching)
            return;

        // Shots owed are counted from the touch start, so frame rate does not change the rate.
        // Example: after 0.5 s held the count is 15, and if 12 were already fired, 3 more fire
        // this frame.
        var timeDelta = (Environment.TickCount - mStartTouchTime) * 0.001f;
        var count = (int)(timeDelta * 30);

        for (var i = 0; i < count - mCount; i++)
            Singleton<Arash>.Instance.PrepareShoot(true);

        mCount = count;
    }

}
