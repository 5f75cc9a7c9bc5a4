/*
 * Represents one avatar tile. SetData shows the icon, the lock and the unlock condition text, and
 * enables the button only when the avatar is unlocked. Select highlights the tile, clears its new
 * badge and reports to the avatar window, which unselects the previous tile. NewUnLock shows the
 * new badge and redraws the lock state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAvatarItem : MonoBehaviour {


	#region Public Fields
	public Image IconeImage;
	public GameObject EnableObject;
	public GameObject NewObject;
    public GameObject Lock;
    public Text LockText;
	#endregion

	#region Private Fields
	PlayerAvatar mPlayerAvatar;
	Button mButton;
	#endregion

	#region MonoBehaviour Functions
	#endregion

	#region Public Functions

	public void SetData(PlayerAvatar avatar)
	{
		mPlayerAvatar = avatar;
		mButton = GetComponent<Button>();

        IconeImage.sprite = avatar.Image;

        mButton.interactable = !avatar.Islocked();

        Lock.SetActive(avatar.Islocked());
        LockText.text = avatar.ConditionType.Description();
	}

	public void NewUnLock()
	{
		NewObject.SetActive(true);
		SetData(mPlayerAvatar);
	}

	public void Select()
	{
		EnableObject.SetActive(true);
		NewObject.SetActive(false);
		Singleton<UIManager>.Instance.AvatarWindow.AvatarSelected(this);
	}

	public void UnSelect()
	{
		EnableObject.SetActive(false);
	}
	#endregion

	#region Privates
	#endregion
}
