/*
 * Sets the screen resolution and quality level from a stored graphics choice. It lowers that
 * choice for the next launch when the frame rate stays low. GraphicInitialize finds a maximum
 * resolution from the screen size and aspect ratio, reads the stored quality and manual flag, and
 * applies them. The applied resolution is a number of eighths of that maximum. Update keeps a
 * smoothed frame time and checks it once a second, but it runs only when the quality was not
 * chosen by hand.
 */
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
    public Vector2 Aspect4_3;
    public Vector2 Aspect3_2;
    public Vector2 Aspect8_5;
    public Vector2 Aspect5_3;
    public Vector2 Aspect16_9;
    public float TimeToChangeQualityAuto;

    /// <summary>
    /// Static so that the static SetGraphic can scale from the maximum found in SetMaxResolution.
    /// </summary>
    static Vector2 mMaxResolution;
    static bool mManualSet = false;

    float mDeltaTime;

    /// <summary>
    /// Number of consecutive once-a-second checks below 15 fps; any faster check resets it to zero.
    /// </summary>
    int mLowFpsTime;
    GraphicQuality mGraphicQuality;
    float mLastCheckTime;

    void Start()
    {
        GraphicInitialize();
    }

    void Update()
    {
        float now = Time.unscaledTime;

        // An exponential moving average: each frame moves the estimate 10% of the way toward the
        // latest frame time, so one slow frame barely moves it. Frames held at a steady 0.05 s
        // settle near 20 fps.
        mDeltaTime += (Time.deltaTime - mDeltaTime) * 0.1f;
        float fps = 1.0f / mDeltaTime;
        // Uses unscaled time so the checks keep a one-second rhythm even when the game is paused
        // or slowed.
        if (now - mLastCheckTime >= 1)
        {
            mLastCheckTime = now;

            if (fps < 15)
            {
                mLowFpsTime++;
                // After TimeToChangeQualityAuto consecutive slow seconds, a lower quality is
                // stored for the next launch and checking stops for this session, unless the
                // player chose the quality.
                if (mLowFpsTime > TimeToChangeQualityAuto && !mManualSet)
                {
                    SetGraphicForNextTime(mGraphicQuality);
                    enabled = false;
                }

            }
            else
                mLowFpsTime = 0;
        }
    }

    void SetMaxResolution()
    {
        // Screens narrower than 1280 keep their current size as the maximum.
        if (Screen.width < 1280)
        {
            mMaxResolution = new Vector2(Screen.width, Screen.height);
        }
        else
        {
            float ratio = (float)Screen.width / Screen.height;

            // Bands by width over height. For example, 2048×1536 is 1.33 and takes Aspect4_3,
            // while 1920×1080 is 1.78 and takes Aspect16_9.
            if (ratio < 1.4)
                mMaxResolution = Aspect4_3;
            else if (ratio < 1.55)
                mMaxResolution = Aspect3_2;
            else if (ratio < 1.63)
                mMaxResolution = Aspect8_5;
            else if (ratio < 1.68)
                mMaxResolution = Aspect5_3;
            else
                mMaxResolution = Aspect16_9;

        }
    }
    static void SetResolution(float Level)
    {
        // Level counts eighths of the maximum: 8 is full size, 7 is 87.5% and 6 is 75%. For
        // example, a 1920×1080 maximum at level 6 gives 1440×810.
        float part = Level / 8;

        float width = mMaxResolution.x * part;
        float height = mMaxResolution.y * part;

        // The casts drop fractional pixels.
        Screen.SetResolution((int)width, (int)height, true);
    }
    public static void SetGraphic(GraphicQuality quality, bool Manual = false)
    {
        switch (quality)
        {
            case GraphicQuality.High:
                SetResolution(8);
                QualitySettings.SetQualityLevel((int)QualityState.High);
                break;
            case GraphicQuality.Medium:
                SetResolution(7);
                QualitySettings.SetQualityLevel((int)QualityState.Medium);
                break;
            case GraphicQuality.low:
                SetResolution(6);
                QualitySettings.SetQualityLevel((int)QualityState.Low);
                break;
        }

        PlayerPrefs.SetInt("Quality", (int)quality);

        // A non-manual call never clears an earlier manual choice.
        if (Manual)
        {
            mManualSet = Manual;
            PlayerPrefs.SetInt("ManualGraphic", Manual ? 1 : 0);
        }

        PlayerPrefs.Save();
    }
    /// <summary>
    /// Steps High down to Medium and anything else to low. Only the stored value changes, so the
    /// new setting takes effect at the next GraphicInitialize.
    /// </summary>
    void SetGraphicForNextTime(GraphicQuality quality)
    {
        switch (quality)
        {
            case GraphicQuality.High:
                PlayerPrefs.SetInt("Quality", (int)GraphicQuality.Medium);
                break;
            default:
                PlayerPrefs.SetInt("Quality", (int)GraphicQuality.low);
                break;

        }

        PlayerPrefs.Save();

    }
    void GraphicInitialize()
    {
        SetMaxResolution();
        mGraphicQuality = (GraphicQuality)PlayerPrefs.GetInt("Quality");
        mManualSet = PlayerPrefs.GetInt("ManualGraphic", 0) == 1;
        // Disabling the component stops Update, so a manually chosen quality is never lowered
        // automatically.
        enabled = !mManualSet;
        SetGraphic(mGraphicQuality);
    }


}
