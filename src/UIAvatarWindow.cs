/*
 * Builds and manages the avatar picker grid. SetData builds one tile per avatar in AvatarManager
 * order, highlights the player's current avatar, and sizes the content for four columns. It runs
 * once, from Start or from the first Refresh. Tiles report clicks through AvatarSelected, which
 * stores mCurrentSelection as an index that is valid for both the avatar list and the tile list.
 * Select applies the chosen avatar and closes, while DeSelect moves the highlight back to the
 * current avatar and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIAvatarWindow : UIWindow {

	#region Serialized Fields

	public GameObject ContentParent;
	public GameObject AvatarItemPrefab;

	#endregion

	#region Private Fields
    
    /// <summary>
    /// -1 means nothing is selected yet. Tiles are built in Avatars order, so one index addresses
    /// both lists.
    /// </summary>
    int mCurrentSelection = -1;
	bool mFirstSetData = true;
	List<UIAvatarItem> mAvatarItems = new List<UIAvatarItem>();
	#endregion

	#region Public Functions

	void Start()
	{

		// Guards against building the tiles twice when Refresh has already run SetData.
		if (mFirstSetData)
			SetData();
	}

	public void SetData()
	{
		Transform parent = ContentParent.transform;
		RectTransform parentTransform = ContentParent.GetComponent<RectTransform>();

        foreach (PlayerAvatar item in Singleton<AvatarManager>.Instance.Avatars)
        {
            GameObject itemObject = Instantiate(AvatarItemPrefab, parent.position, parent.rotation, parent);

            UIAvatarItem cmp = itemObject.GetComponent<UIAvatarItem>();

            mAvatarItems.Add(cmp);

            cmp.SetData(item);

            cmp.UnSelect();

            if (Player.PlayerAvatar.ID == item.ID)
            {   
                cmp.Select();
            }
        }
        
		// Height is rows of 105, with four tiles per row. For example, 9 avatars need 3 rows,
		// giving 315.
		parentTransform.sizeDelta = new Vector2(424f, Mathf.CeilToInt(mAvatarItems.Count / 4f) * 105);

		mFirstSetData = false;
	}

	public void Refresh(PlayerAvatar avatar)
	{
		if (mFirstSetData)
			SetData();

		// The tile at the avatar's position in Avatars gets the new badge.
		mAvatarItems[Singleton<AvatarManager>.Instance.Avatars.IndexOf(ava => ava == avatar)].NewUnLock();
	}

	public void Select()
	{
		PlayerAvatar selectedAvatar = Singleton<AvatarManager>.Instance.Avatars[mCurrentSelection];

		// The avatar is assigned only when it differs from the current one.
		if (Player.PlayerAvatar.ID != selectedAvatar.ID)
			Player.PlayerAvatar = selectedAvatar;

		CloseWindow();
	}

	public void DeSelect()
	{
		int avatarIndex = Singleton<AvatarManager>.Instance.Avatars.IndexOf(ava => ava.ID == Player.PlayerAvatar.ID);

		// If another tile is highlighted, selecting the player's tile routes through
		// AvatarSelected, which unselects the other tile.
		if (mCurrentSelection != avatarIndex)
		{
			mAvatarItems[avatarIndex].Select();
		}

		CloseWindow();
   	}

	#endregion

	#region Privates
	#endregion

	internal void AvatarSelected(UIAvatarItem avatarItem)
	{
		// The previous tile is unselected only if it is a different tile, so re-clicking keeps the
		// highlight.
		if (mCurrentSelection > -1 && mAvatarItems[mCurrentSelection] != avatarItem)
			mAvatarItems[mCurrentSelection].UnSelect();

		mCurrentSelection = mAvatarItems.IndexOf(avatarItem);
	}
}
