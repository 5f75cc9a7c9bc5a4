using UnityEngine;

/// <summary>
/// A setting button that steps through three states; UISetting reads SelectedIndex as the value of
/// its setting's enum (SoundVolume, MusicVolume or GraphicQuality).
/// </summary>
public class UISettingButton : MonoBehaviour
{
    /// <summary>
    /// The icon of each state, in the order of the setting's enum; only the selected one shows.
    /// </summary>
    public GameObject[] StateIcons;

    private int mSelectedIndex;

    public int SelectedIndex
    {
        get { return mSelectedIndex; }
        set
        {
            mSelectedIndex = value;
            for (int i = 0; i < StateIcons.Length; i++)
                StateIcons[i].SetActive(i == value);
        }
    }

    /// <summary>
    /// Steps to the next state, after the last one back to the first.
    /// </summary>
    public void ChangeState()
    {
        SelectedIndex = (mSelectedIndex + 1) % 3;
    }
}
