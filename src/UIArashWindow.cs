/*
 * Drives the upgrade panel for the Arash singleton: it shows damage, the cost of the next
 * purchase, the damage gained, the level, and whether prestige is open. Start subscribes to the
 * GameManager events for upgrades, multiplier changes, coin changes and general attack changes,
 * and every one of these leads to Refresh. Coin changes also refresh the spell cards found among
 * the children. mMultiplier sets how many levels a single purchase buys, and it is used for both
 * the price and the upgrade itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArashWindow : MonoBehaviour 
{
	#region Public Fields
	public Text NameText;
	public Text UpgradCostText;
	public Text DPTText;
	public Text AddDptText;
	public GameObject ArashDisable;
	public Text LevelText;

    public Button PrestigeCard;
    public Text PrestigeText;

	public GameObject PrestigeButtonDisable;
	public GameObject PrestigeImageDisable;

	public GameObject PrestigeEnable;
	public GameObject PrestigeNew;

    #endregion

    #region Private Fields

    /// <summary>
    /// Number of levels bought per upgrade press. It is re-read in OnEnable and updated by
    /// GameManager's change event.
    /// </summary>
    private int mMultiplier = 1;

	private ArashSpellCard[] mSpellCard;

	#endregion

	#region MonoBehaviour Functions

	void Start ()
    {
        Singleton<GameManager>.Instance.OnArashUpgraded += ArashUpgraded;
        Singleton<GameManager>.Instance.OnUpgradeMultyplierChanged += OnUpgradeMultyplierChanged;
        Singleton<GameManager>.Instance.OnCoinChanged += OnCoinChanged;
        Singleton<GameManager>.Instance.OnGeneralAttackUpdated += OnGeneralAttackUpdated;

        // Passing true also collects inactive spell cards, so hidden ones are refreshed on coin
        // changes too.
        mSpellCard = gameObject.GetComponentsInChildren<ArashSpellCard>(true);

        // Only triggers the first Refresh; the level argument is unused.
        ArashUpgraded(0);
    }

	void OnGeneralAttackUpdated ()
	{
	    Refresh();
	}

	void OnEnable()
	{
		mMultiplier = Singleton<GameManager>.Instance.UpgradeMultiplier;
		Refresh();
	}

	void OnUpgradeMultyplierChanged(int multiplier)
	{
		mMultiplier = multiplier;
		Refresh();
	}

	void OnCoinChanged(Currency prevCoin, Currency newCoin)
	{
		Refresh();

		foreach (var item in mSpellCard)
			item.Refresh();
	}

	
	
	void ArashUpgraded(int prevLevel, bool isLoading = false)
	{
		Refresh();
	}

	#endregion

	#region Public Functions

	public void UpgradeArash()
	{
        // Prices and upgrades to the same target level. For example, level 10 with a multiplier of
        // 25 charges for, and upgrades to, level 35. Nothing changes if Pay fails.
        if(Player.Pay(Singleton<Arash>.Instance.GetUpgradeCostWithMultiplier(Singleton<Arash>.Instance.Level + mMultiplier)))
		{
			Singleton<Arash>.Instance.Upgrade(Singleton<Arash>.Instance.Level + mMultiplier);
			Singleton<SoundManager>.Instance.PlayUpgrade();
        }
    }
		
	public void Refresh()
	{
		DPTText.text = "DPT:" + Number.ToString(Singleton<Arash>.Instance.Damage);
        UpgradCostText.text = Number.ToString(Singleton<Arash>.Instance.GetUpgradeCostWithMultiplier(Singleton<Arash>.Instance.Level + mMultiplier).Coins);
        // Gain shown to the player is the attack power at the target level minus the attack power
        // at the current level.
        double dptIncrease = Singleton<Arash>.Instance.GetAttackPower(Singleton<Arash>.Instance.Level + mMultiplier) - Singleton<Arash>.Instance.GetAttackPower(Singleton<Arash>.Instance.Level);
		AddDptText.text = "DPT+" + Number.ToString(dptIncrease);

		//Shows name
		NameText.text = "آرش";

		// Shows level
		LevelText.text = Singleton<Arash>.Instance.Level.ToString();

		// The disabled overlay shows whenever current coins do not cover the multiplied upgrade
		// cost.
		ArashDisable.SetActive(!Player.Coins.Covers(Singleton<Arash>.Instance.GetUpgradeCostWithMultiplier(Singleton<Arash>.Instance.Level + mMultiplier)));

		// Prestige becomes available from level 600. The PrestigeNew marker is only ever hidden,
		// in the branch below level 600.
		if (Singleton<Arash>.Instance.Level >= 600)
		{
			PrestigeCard.interactable = true;
			PrestigeText.text = "رستگاری";

			PrestigeImageDisable.SetActive(false);
			PrestigeButtonDisable.SetActive(false);
			PrestigeEnable.SetActive(true);
		}
		else
        {
            PrestigeNew.SetActive(false);
            PrestigeCard.interactable = false;
            PrestigeText.text = "قابل دسترس در سطح 600";
            PrestigeImageDisable.SetActive(true);
            PrestigeButtonDisable.SetActive(true);
            PrestigeEnable.SetActive(false);
        }
	}
    #endregion
}
