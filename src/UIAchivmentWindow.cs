/*
 * At Start, binds each card to the achievement and the sprite found at the same index in
 * AchievementManager's list and the sprite array. Every card is refreshed whenever the window is
 * enabled.
 */
using UnityEngine;
using System;

public class UIAchivmentWindow : UIWindow 
{
    #region Public Fields
    public UIAchivmentCard[] AchivmentCard;
    public Sprite[] AhivmentImage;
    #endregion

    #region MonoBehaviour Functions

    void Start()
    {
        // Both source arrays must be at least as long as AchivmentCard.
        for (int i = 0; i < AchivmentCard.Length; i++)
        {
            AchivmentCard[i].Achievement = Singleton<AchievementManager>.Instance.Achievements[i].Type;
            AchivmentCard[i].AchivmentImage.sprite = AhivmentImage[i];
        }
    }

	void OnEnable()
	{
        foreach (UIAchivmentCard uiAchivmentCard in AchivmentCard)
            uiAchivmentCard.UpdateInformation();
    }

    #endregion
}
