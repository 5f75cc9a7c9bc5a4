using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player type a new name. Player.UserName refuses a blacklisted name and says so; the
/// window stays open for another try.
/// </summary>
public class UIUserNameChange : UIWindow
{
    public InputField NameInput;

    void OnEnable()
    {
        NameInput.text = Player.Instance.UserName;
    }

    /// <summary>
    /// The OK button.
    /// </summary>
    public void Confirm()
    {
        Submit(NameInput.text);
    }

    /// <summary>
    /// Also the input field's end-of-edit action, so the keyboard's done key confirms too.
    /// </summary>
    public void Submit(string name)
    {
        NameInput.text = name;
        Player.Instance.UserName = name;
        // The setter keeps the old name when it refuses the new one.
        if (Player.Instance.UserName == name)
            CloseWindow();
    }
}
