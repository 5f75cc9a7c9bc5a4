/*
 * Shows a gem-and-perk offer and completes it through the store purchase flow. OpenOfferWindow
 * fills the window from the Offer and registers this object as the purchase action for the offer's
 * IAP title. Buy starts the purchase by that title, and the store then calls Give, which grants
 * the gems and perks. The event score line follows special-event changes while subscribed.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIOfferWindow : UIWindow, IStorePurchaseAction
{

    public RectTransform Frame;
    public Image GemImage;
    public Text GemCount;
    public Text Cost;
    public Text RealCost;
    public GameObject EventScore;
    public Text EventScoreText;

    public GameObject[] PerksGameobject;
    public Text[] PerkCount;

    private Offer mOffer;
    
    /// <summary>
    /// The frame widens only for more than two perks. Only the offer's perk slots are shown. The
    /// event handler is added once, and the purchase is registered under the offer's IAP title.
    /// </summary>
    public void OpenOfferWindow(Offer offer) {
        OpenWindow();

        mOffer = offer;

        GemImage.sprite = mOffer.GemImage;
        Singleton<GameManager>.Instance.OnSpecialEventStatChanged -= OnSpecialEventStatChanged;
        Singleton<GameManager>.Instance.OnSpecialEventStatChanged += OnSpecialEventStatChanged;
        GemCount.text = mOffer.GemPrize.ToString() + " الماس";
        Cost.text = string.Format("فقط {0} تومان",MathHelper.NumberSplit(mOffer.OfferPrize));
        RealCost.text = string.Format("ارزش بيش از {0} تومان", MathHelper.NumberSplit(mOffer.RealPrize));
        if(mOffer.PerkRewards.Length > 2)
            Frame.sizeDelta = new Vector2(467, 409);
        else
            Frame.sizeDelta = new Vector2(328, 409);
        foreach(var perk in PerksGameobject)
            perk.SetActive(false);
        // PerksGameobject and PerkCount must hold at least as many slots as the offer has perk
        // rewards.
        for(int i = 0; i < mOffer.PerkRewards.Length; i++) {
            PerksGameobject[i].SetActive(true);
            PerkCount[i].text = mOffer.PerkRewards[i].Count.ToString();
        }
        UIPurchaseAction.Register(mOffer.IAPTitle, this);
    }

    /// <summary>
    /// The state argument is unused; visibility comes from SpecialEventManager's current state.
    /// </summary>
    private void OnSpecialEventStatChanged(EventState state) {
        EventScore.SetActive(Singleton<SpecialEventManager>.Instance.StateOfEvent == EventState.Registered);
        EventScoreText.text = string.Format("{0} امتياز رويداد", SpecialEventManager.GetScore(mOffer.EvenScoreType));
    }

    public void Buy() {
        UIPurchaseAction.Buy(mOffer.IAPTitle);
    }

    /// <summary>
    /// Runs once the purchase completes. It shows the reward popup, adds the gems, closes the
    /// window and reports the IAP for event score. It then shows the big reward, marks the offer
    /// claimed and charges each offered perk by its count.
    /// </summary>
    void IStorePurchaseAction.Give() {
        UIManager.ShowReward(RewardType.SuperGem, -1, Currency.GemSack(mOffer.GemPrize).ToString());
        Player.AddGem(Currency.GemSack(mOffer.GemPrize), transform);
        CloseWindow();
        Singleton<GameManager>.Instance.IAPPurchesed(mOffer.EvenScoreType);
        Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.SuperGem, mOffer.GemPrize);
        OfferManager.Claim();
        foreach(var perk in mOffer.PerkRewards) {
            PerkManager.GetPerk(perk.Perk).Charge(perk.Count, false);
        }
    }
}
