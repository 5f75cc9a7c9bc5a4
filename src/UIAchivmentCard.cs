/*
 * Shows one achievement's next reward tier: the gem reward, the target limit, current progress,
 * and one lit star per claimed tier. Setting Achievement redraws the card. ClaimRewards pays the
 * next tier's gems, records the claim with AchievementManager and redraws. Start subscribes to the
 * manager's static ready event so the card redraws when its own achievement changes, and OnDestroy
 * unsubscribes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIAchivmentCard : MonoBehaviour {
	public GameObject[] Stars;
	public Button GetButton;
	public GameObject EnableImage;
	public Text GemCount;
	public Text Info;
	public Image AchivmentImage;
	public Text Numbers;

    #region Public Properties

    AchievementType mAchievementType;
	public AchievementType Achievement {
		set 
		{
			mAchievementType = value;
			UpdateInformation();
		}

		get { return mAchievementType; }
	}
	#endregion

	#region MonoBehaviour Functions
	#endregion

	#region Public Functions

	public void ClaimRewards()
	{
		// The tier to pay is the one after the last claimed tier. With 5 stars and reward index 4,
		// index becomes 5, equals Stars.Length, and nothing is paid because every tier is already
		// claimed.
		int index = Singleton<AchievementManager>.Instance.GetRewardIndex(Achievement) + 1;

		if (index == Stars.Length) return;

		Currency rewards = Currency.GemSack(Singleton<AchievementManager>.Instance.GetGemReward(index));
        
        Player.AddGem(rewards, transform);

		Singleton<AchievementManager>.Instance.RewardClaimed(Achievement, index);

		UpdateInformation();
		Singleton<SoundManager>.Instance.PlayUnlock();
    }

	public void UpdateInformation()
	{
		AchievementLimit[] limits = Singleton<AchievementManager>.Instance.GetAchievementLimits(Achievement);
		int unlockedIndex = Singleton<AchievementManager>.Instance.GetUnlockedIndex(Achievement);
		int rewardIndex = Singleton<AchievementManager>.Instance.GetRewardIndex(Achievement);
		// Clamps the next tier to the last limit so the card keeps showing the final tier once all
		// are claimed. With 5 limits and reward index 4, Min(5, 4) gives 4.
		int index = Math.Min(rewardIndex + 1, limits.Length - 1);

		GemCount.text = Singleton<AchievementManager>.Instance.GetGemReward(index).ToString();
		Info.text = Number.ToString(limits[index].Limit) + " " + AchievementExtentions.GetHelpText(Achievement);

		// Claiming is possible only while the claimed tiers lag behind the unlocked tiers.
		GetButton.interactable = rewardIndex < unlockedIndex;
		EnableImage.SetActive(rewardIndex < unlockedIndex);
		Numbers.text = string.Format("{0}/{1}", Number.ToString(AchievementManager.GetProgress(Achievement)), Number.ToString(limits[index].Limit));

		// Star i is lit when i <= rewardIndex, so a reward index of 2 lights stars 0, 1 and 2.
		for (int i = 0; i < Stars.Length; i++)	Stars[i].SetActive(i <= rewardIndex);
	}

	#endregion

	#region Privates

	AchievementManager.AchievementReadyCallback mOnAchievementReady;

	void Start()
	{
        // Kept so that OnDestroy can remove it; it redraws only for this card's own achievement
        // type.
        mOnAchievementReady = delegate (AchievementType type, bool isLoading)
        {
            if (type == Achievement)
                UpdateInformation();
        };
        // The event is static on AchievementManager, so the handler is added to the class rather
        // than to the singleton instance.
        AchievementManager.OnAchievementReady += mOnAchievementReady;
	}

	void OnDestroy()
	{
		AchievementManager.OnAchievementReady -= mOnAchievementReady;
	}
	#endregion
}
