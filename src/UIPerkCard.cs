/*
 * One card in the perk list. It shows a perk's price, charges, description and timer, buys a
 * charge with gems when none is left, and uses the perk. It refreshes on PerkManager's activation,
 * deactivation and charge events and on every wave change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPerkCard : MonoBehaviour {
    private Perk mPerk;
    public GameObject Cost;
    public GameObject Count;
    public GameObject Timer;
    public Button BuyBtn;
    public Text Header;
    public Text Price;
    public Text Description;
    public Text PerkCount;
    public Text Time;
    public Image PerkIcon;
    public GameObject Shine;
    public bool isShowMsg;

    /// <summary>
    /// Write-only; must be set before Start, which refreshes from it.
    /// </summary>
    public Perk Perk
    {
        set
        {
            mPerk = value;
        }
    }

    private void Start() {
        Singleton<PerkManager>.Instance.OnActivated += RefreshData;
        Singleton<PerkManager>.Instance.OnDeActivated += RefreshData;
        Singleton<PerkManager>.Instance.OnCharged += RefreshData;
        Singleton<GameManager>.Instance.OnWaveChanged += OnWaveChanged;
        RefreshData(mPerk);
    }

    private void OnWaveChanged(Wave prevWave, Wave newWave) {
        RefreshData(mPerk);
    }

    /// <summary>
    /// The timer text updates only while the card is visible and the perk is activated.
    /// </summary>
    void Update() {
        if (gameObject.activeInHierarchy && mPerk.State == PerkState.Activated) {
            Time.text = MathHelper.GetTimeStringWithoutTicks(mPerk.RemainingTime);
        }

    }

    /// <summary>
    /// With no charges left, one charge is bought for the perk's gem price; then any charge is
    /// used, after a confirmation dialog when isShowMsg is set. Example: 0 charges and payment
    /// succeeds, giving 1 charge, which is then used. If payment fails, nothing happens.
    /// </summary>
    public void BuyButton() {
        if (mPerk.ChargeCount == 0 && Player.Pay(Currency.GemSack(mPerk.GetPrice()))) {
            mPerk.Charge(1, true);
        }
        if (mPerk.ChargeCount > 0) {
            if (isShowMsg)
                Dialog.Show(DialogType.Question, "آیا از انتخاب خود مطمپن هستید", () => mPerk.Use());
            else
                mPerk.Use();
        }
    }

    /// <summary>
    /// PerkManager events fire for every perk, so the card ignores perks other than its own.
    /// </summary>
    public void RefreshData(Perk perk) {
        if (perk != mPerk) {
            return;
        }
        Header.text = mPerk.Name;
        // Money rain shows the stage reward times 1700 and big money rain times 10000, so a
        // StageReward of 50 gives 85000 or 500000.
        if (perk.Type == Perks.MoneyRain)
            Description.text = Number.ToString(GameManager.CurrentWave.StageReward * 1700);
        else if (perk.Type == Perks.BigMoneyRain)
            Description.text = Number.ToString(GameManager.CurrentWave.StageReward * 10000);
        else
            Description.gameObject.SetActive(false);
        Price.text = mPerk.GetPrice().ToString();
        Shine.SetActive(perk.Type == Perks.BigMoneyRain);
        PerkIcon.sprite = mPerk.PerkSprite;
        PerkCount.text = string.Format("{0} عدد موجود است", mPerk.ChargeCount.ToString());
        // While the perk is inactive, exactly one of count or cost shows; while it is active, both
        // hide, the button is disabled and the timer shows.
        Count.SetActive(mPerk.ChargeCount > 0 && !mPerk.IsActive);
        Cost.SetActive(mPerk.ChargeCount == 0 && !mPerk.IsActive);
        BuyBtn.interactable = !mPerk.IsActive;
        Timer.SetActive(mPerk.IsActive);
    }

    public void ShowInfo() {
        Singleton<UIManager>.Instance.PerkInfo.Show(mPerk);
    }
}
