/*
 * Settings window. Refresh reads the quality, music and sound choices from PlayerPrefs and pushes
 * each one into its toggle button and through the property setter. The setters apply the value to
 * an audio mixer or ResolutionManager and save it back. Each button handler advances its button's
 * state and applies the new index. The window also shows the app version and player code and opens
 * the tutorial document when the device is online.
 */
using Dreams;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class UISetting : UIWindow {

    public Text Version;
    public Text PlayerID; 
    public UISettingButton MusicButton;
    public UISettingButton SoundButton;
    public UISettingButton GraphicButton;

    MusicVolume mMusicVolume;
    GraphicQuality mGraphicQuality;
    SoundVolume mSoundVolume;

    public AudioMixer SoundFx, Music;

    /// <summary>
    /// The setters go through the Change methods, so assigning a property applies and saves the
    /// value rather than only storing it.
    /// </summary>
    public SoundVolume SoundVolume
    {
        get { return mSoundVolume; }
        set { ChangeSoundVolume(value); }
    }

    public MusicVolume MusicVolume
    {
        get { return mMusicVolume; }
        set { ChangeMusicVolume(value); }
    }

    public GraphicQuality GraphicQuality
    {
        get { return mGraphicQuality; }
        set { ChangeQuality(value); }
    }

	public void Refresh()
    {
        // Missing keys read as 0, so on a fresh install every setting starts at enum value 0.
        GraphicButton.SelectedIndex = PlayerPrefs.GetInt("Quality");
        // Assigning the property calls ChangeQuality with manual left false.
        GraphicQuality = (GraphicQuality)PlayerPrefs.GetInt("Quality");
        Version.text = "VER "+ ProjectInfo.ApplicationVersion;
        PlayerID.text = "PCODE: "+ PlayerCode.GetUniquePlayerId();

        MusicButton.SelectedIndex = PlayerPrefs.GetInt("Music");
        MusicVolume = (MusicVolume)PlayerPrefs.GetInt("Music");

        SoundButton.SelectedIndex = PlayerPrefs.GetInt("SFX");
        SoundVolume = (SoundVolume)PlayerPrefs.GetInt("SFX");
    }

    void ChangeQuality(GraphicQuality value, bool manual = false)
    {
        mGraphicQuality = value;
        ResolutionManager.SetGraphic(value, manual);
    }

    void ChangeSoundVolume(SoundVolume value)
    {
        mSoundVolume = value;
        // Off uses -80, the lowest of the three levels. A value outside the three cases leaves the
        // mixer as it was but is still saved.
        switch(value)
        {
            case global::SoundVolume.High:
                SoundFx.SetFloat("Sound", -13);
                break;
            case global::SoundVolume.low:
                SoundFx.SetFloat("Sound", -20);
                break;
            case global::SoundVolume.Off:
                SoundFx.SetFloat("Sound", -80);
                break;
        }
        PlayerPrefs.SetInt("SFX", (int)value);
    }
    void ChangeMusicVolume(MusicVolume value)
    {
        mMusicVolume = value;
        // At each step music is set louder than effects: 0 and -5 against -13 and -20.
        switch (value)
        {
            case global::MusicVolume.High:
                Music.SetFloat("Music", 0);
                break;
            case global::MusicVolume.low:
                Music.SetFloat("Music", -5);
                break;
            case global::MusicVolume.Off:
                Music.SetFloat("Music", -80);
                break;
        }
        PlayerPrefs.SetInt("Music", (int)value);
    }
    public void ChangeSound()
    {
        // ChangeState must run first so SelectedIndex already holds the new choice. The index is
        // cast straight to the enum, so button states must follow the enum's order.
        SoundButton.ChangeState();
        SoundVolume = (SoundVolume)SoundButton.SelectedIndex;
    }

    public void ChangeQuality()
    {
        GraphicButton.ChangeState();
        // The player's own choice: the frame-rate watcher leaves it alone.
        ChangeQuality((GraphicQuality)GraphicButton.SelectedIndex, true);
    }

    public void ChangeMusic()
    {
        MusicButton.ChangeState();
        MusicVolume = (MusicVolume)MusicButton.SelectedIndex;
    }

    public void OpenTutorial()
    {
        // Reachability is checked first because the tutorial document opens from a remote address.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Dialog.Show(DialogType.Dialog, "شما برای مشاهده آموزش نیاز به اتصال به اینترنت دارید");
        }
        else
        {
            Application.OpenURL("http://docs.example:21000/static/docs/Wiki%201.1.1.pdf");
        }
        
    }
}
