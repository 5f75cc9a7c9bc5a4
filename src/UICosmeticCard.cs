/*
 * Shows one cosmetic as a shop card. AttachTo stores the cosmetic and calls SetData, which caches
 * the camera animator and the CosmeticManager, subscribes to the unlock and equip events, sets the
 * icon and title, and draws the state through RefreshData. Every unlock or equip event redraws
 * every card, since equipping one cosmetic changes the equip state shown on others. BuyButton pays
 * in gems or tournament points, then unlocks and applies the cosmetic. EquipButton applies it, and
 * ShowCosmetic previews it and plays the camera's Show trigger. OnDestroy unsubscribes only when
 * SetData has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICosmeticCard : MonoBehaviour {

	#region Public Fields

	public Image Icon;
	public GameObject EquipFrame;
	public Button SelectButton;
	public GameObject Equip;
	public GameObject Buy;
	public GameObject Gem;
	public Text Price;
	public Text Title;
    public GameObject NewAlert;

	#endregion

	#region Private Fields

	Cosmetic mCosmetic;
	CosmeticManager mCosmeticManager;

    Animator mCameraAnimate;
	#endregion

	#region MonoBehaviour Functions	

	void OnDestroy()
	{
		// A card that was never attached has no manager and no subscriptions to remove.
		if (mCosmeticManager != null)
		{
			mCosmeticManager.OnUnlocked -= OnItemUnlocked;
			mCosmeticManager.OnEquipped -= OnCosmeticEquipped;
		}
	}
	#endregion

	#region Public Functions

	/// <summary>
	/// Subscribes to manager events each time it is called, so AttachTo should run once per card;
	/// OnDestroy removes them.
	/// </summary>
	private void SetData()
	{
        mCameraAnimate = Singleton<UIManager>.Instance.CosmeticCamera.GetComponent<Animator>();
        mCosmeticManager = Singleton<CosmeticManager>.Instance;
        mCosmeticManager.OnUnlocked += OnItemUnlocked;
        mCosmeticManager.OnEquipped += OnCosmeticEquipped;
        Icon.sprite = mCosmetic.CosmeticImage;

        Title.text = mCosmetic.Percent + " % " +mCosmetic.Type.GetDescription();

        RefreshData();
	}

	private void OnCosmeticEquipped(Cosmetic activeCosmetic)
	{
        RefreshData();
	}

    private void OnItemUnlocked(Cosmetic cosmetic)
    {
        RefreshData();

        // Only the card for the unlocked cosmetic gets the new alert, and only for the
        // PrestigeCount or StageLevel conditions.
        if(mCosmetic == cosmetic)
        {
            if(mCosmetic.ConditionType == ConditionType.PrestigeCount || mCosmetic.ConditionType == ConditionType.StageLevel)
            {    
                NewAlert.SetActive(true);
            }
        }
    }

    private void RefreshData()
    {
        Gem.SetActive(mCosmetic.ConditionType == ConditionType.Gem && mCosmetic.State == CosmeticState.Locked);

        // Gem conditions use the gem icon; every other condition uses the tournament point icon.
        Gem.GetComponent<Image>().sprite = mCosmetic.ConditionType == ConditionType.Gem ? Singleton<UIManager>.Instance.RewardManager.RewardIcon(RewardType.NormalGem) : Singleton<UIManager>.Instance.RewardManager.RewardIcon(RewardType.TournomentPoint);

        // Buying works only for locked cosmetics whose condition is Gem or TornomentReward.
        Buy.GetComponent<Button>().enabled = (mCosmetic.ConditionType == ConditionType.Gem || mCosmetic.ConditionType == ConditionType.TornomentReward) &&  mCosmetic.State == CosmeticState.Locked;

        Price.text = mCosmetic.ConditionType.GetDescription() + mCosmetic.GetPrice().ToString();

        Buy.SetActive(!mCosmetic.IsUnlocked);

        // Selection stays possible for any unlocked cosmetic and for purchasable ones even while
        // locked.
        SelectButton.interactable = mCosmetic.IsUnlocked || (mCosmetic.ConditionType == ConditionType.Gem || mCosmetic.ConditionType == ConditionType.TornomentReward) ;

        EquipFrame.SetActive(mCosmetic.IsEquipped);
        Equip.SetActive(!mCosmetic.IsEquipped);
    }

	public void BuyButton()
	{
		// Any condition other than Gem is charged in tournament points.
		Currency price = mCosmetic.ConditionType == ConditionType.Gem ? Currency.GemSack(mCosmetic.GetPrice()) : Currency.TournamentPointSack(mCosmetic.GetPrice());

		// A failed payment leaves the cosmetic locked and plays nothing.
		if (!Player.Pay(price))
        {
			return;
        }

		// Unlock comes before Apply. The resulting manager events redraw this card and the others.
		Singleton<CosmeticManager>.Instance.Unlock(mCosmetic);
		Singleton<CosmeticManager>.Instance.Apply(mCosmetic);

        mCameraAnimate.SetTrigger("Buy");

        Singleton<SoundManager>.Instance.PlayUnlock();
	}


	public void EquipButton()
	{
		Singleton<CosmeticManager>.Instance.Apply(mCosmetic);
        Singleton<SoundManager>.Instance.PlayItemSound(1);
        NewAlert.SetActive(false);
	}

	public void ShowCosmetic()
	{
        mCameraAnimate.SetTrigger("Show");

		Singleton<CosmeticManager>.Instance.Preview(mCosmetic);

        Singleton<SoundManager>.Instance.PlayItemSound(0);

        NewAlert.SetActive(false);
	}
	#endregion

	#region Privates

	public void AttachTo(Cosmetic cosmetic)
	{
		mCosmetic = cosmetic;
        SetData();
    }
	#endregion


}
