/*
 * Drives one hero's card in the hero list. Start subscribes to GameManager events, and most of
 * them lead to UpdateButtons. UpdateButtons shows exactly one of the buy, upgrade or ability
 * buttons, chosen by the hero's state and the queue of pending abilities, and dims the card when
 * coins fall short. UpgradeHero and AbilityUnlock charge through Player.Pay before acting, and
 * BuyBtn goes through GameManager.ContractHero. A killed hero shows a revive panel, and a
 * coroutine refreshes its timer and gem price every second until the hero leaves the Killed state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dreams;
using UPersian.Utils;

public class UIHeroButton : MonoBehaviour
{
    public Button BuyButton;
    public Hero Hero;
    public Image HeroImage;
    public Text HeroName;
    public Button UpgradeButton;
    public Image[] AbilitiesIcon;
    public Text UpgradePrice;
    public Text NextUpgradeDPS;
    public Text DPS;
    public Button AbilityButton;
    public Text AbilityPrice;
    public Text BuyPrice;
    public Text RebornTimer;
    public Text RebornPrice;
    public GameObject[] DisableOverlays;
    public GameObject NewlyAddedIndicator;
    public GameObject Die;
    public GameObject Reborn;
    public Text LevelText;


    private UiHeroInfo mHeroInfo;
    private Animator mAnimator;
    /// <summary>
    /// This is the number of levels one upgrade adds. Start copies it from GameManager and
    /// OnUpgradeMultyplierChanged replaces it. It drives both the shown upgrade price and the shown
    /// DPS gain.
    /// </summary>
    private int mMultiplier = 1;
    /// <summary>
    /// Holds Pending abilities that have not been bought yet. CheckForAbility fills it without
    /// duplicates, and AddAbility drains it from the front. While it has entries, the card offers
    /// the first ability instead of a level upgrade.
    /// </summary>
    public List<HeroAbility> mAbility = new List<HeroAbility>();

    /// <summary>
    /// Write-only; it sets every object in DisableOverlays to the same active state.
    /// </summary>
    private bool DisableOverlayActive
    {
        set
        {
            foreach (GameObject disableOverlay in DisableOverlays)
            {
                disableOverlay.SetActive(value);
            }
        }
    }



    void Start()
    {
        mMultiplier = GameManager.Instance.UpgradeMultiplier;
        mAnimator = GetComponent<Animator>();

        GameManager.Instance.OnHeroKilled += OnHeroKilled;
        GameManager.Instance.OnHeroRevived += OnHeroRevived;
        GameManager.Instance.OnHeroAbilityReady += OnHeroAbilityReady;
        GameManager.Instance.OnHeroUpgraded += OnHeroUpgraded;
        GameManager.Instance.OnHeroContracted += OnHeroContracted;
        GameManager.Instance.OnUpgradeMultyplierChanged += OnUpgradeMultyplierChanged;
        GameManager.Instance.OnCoinChanged += OnCreditChanged;
        GameManager.Instance.OnGeneralAttackUpdated += Instance_OnGeneralAttackUpdated;

        HeroImage.sprite = Hero.HeroData.HeroImage;
        BuyPrice.text = Hero.HeroData.BaseCost.ToString();
        HeroName.text = Hero.HeroData.NameFa;

        mHeroInfo = UIManager.Instance.HeroInfo;
        UpdateAbilities();
        // Called with this card's own Hero, OnHeroUpgraded passes its check and runs
        // UpdateButtons.
        OnHeroUpgraded(Hero, 0);
        UpdateButtons();
    }

    private void Instance_OnGeneralAttackUpdated()
    {
        UpdateButtons();
    }

    void OnUpgradeMultyplierChanged(int multiplier)
    {
        mMultiplier = multiplier;
        UpdateButtons();
    }

    void OnCreditChanged(Currency prevCredit, Currency newCredit)
    {
        UpdateButtons();
    }

    private void OnHeroContracted(Hero hero)
    {
        // Events fire for every hero, so each card ignores any hero other than its own.
        if (Hero != hero)
        {
            return;
        }
        UpdateButtons();
        OnHeroUpgraded(hero, 0);
    }

    public void OpenInfo()
    {
        mHeroInfo.OpenWindow();
        mHeroInfo.ShowInfo(Hero);
    }

    void UpdateButtons()
    {
        bool canAfford = false;
        NewlyAddedIndicator.SetActive(false);
        LevelText.text = Hero.Level.ToString();

        // The shown gain is the DPS at Level + mMultiplier minus the current DPS. For example, at
        // level 10 with a multiplier of 10, DPS at level 20 is compared with the current value.
        double increasedDPS = Hero.CalculateCurrentDPS(Hero.Level + mMultiplier) - Hero.DPS;
        NextUpgradeDPS.text = "DPS+" + Number.ToString(increasedDPS);
        DPS.text = "DPS:" + Number.ToString(Hero.DPS);
        // Branch priority: an Available hero always shows Buy. Otherwise a queued ability takes
        // the place of level upgrades.
        if (Hero.State == HeroState.Available)
        {
            BuyPrice.text = Hero.HeroData.BaseCost.ToString();
            canAfford = Player.Coins.Covers(Hero.HeroData.BaseCost);
            NewlyAddedIndicator.SetActive(Player.Coins.Covers(Hero.HeroData.BaseCost));

            BuyButton.gameObject.SetActive(true);
            UpgradeButton.gameObject.SetActive(false);
            AbilityButton.gameObject.SetActive(false);
        }
        else if(mAbility.Count == 0)
        {
            double cost = Hero.GetUpgradeWithMultiplier(Hero.Level + mMultiplier).Coins;
            UpgradePrice.text = Number.ToString(cost);
            canAfford = Player.Coins.Covers(cost);

            BuyButton.gameObject.SetActive(false);
            UpgradeButton.gameObject.SetActive(true);
            AbilityButton.gameObject.SetActive(false);
        }
        else
        {
            // The ability costs five times the upgrade price at the ability's unlock level, so an
            // upgrade price of 200 gives 1000. AbilityUnlock charges the same formula.
            double price = Hero.GetUpgradePrice(mAbility[0].UnlockLevel) * 5;
            AbilityPrice.text = Number.ToString(price);
            canAfford = Player.Coins.Covers(price);

            BuyButton.gameObject.SetActive(false);
            UpgradeButton.gameObject.SetActive(false);
            AbilityButton.gameObject.SetActive(true);            
        }

        // While the hero is Killed, every refresh re-runs OnHeroKilled. That keeps the revive
        // panel shown, and each call also starts a new UpdateBuyBackTimer coroutine.
        if (Hero.State == HeroState.Killed)
        {
            OnHeroKilled(Hero ,false);
        }

        // The overlays show whenever the action currently offered cannot be afforded.
        DisableOverlayActive = !canAfford;
    }

    void OnHeroUpgraded(Hero hero, int prevLevel)
    {
        if (hero == Hero)
        {
            UpdateButtons();
        }
    }

    void OnHeroAbilityReady(Hero theHero)
    {
        if (Hero != theHero)
        {
            return;
        }
        CheckForAbility();
        // Only the last entry of Hero.Abilities gets the OnPurchased handler.
        Hero.Abilities[Hero.Abilities.Count - 1].OnPurchased += OnAbilityPurchased;
        UpdateButtons();
    }

    void OnAbilityPurchased(HeroAbility ability)
    {
        UpdateButtons();
    }

    public void BuyBtn()
    {
        // ContractHero pays the price.
        if (GameManager.Instance.ContractHero(Hero))
        {
            // The animation and sound play only when ContractHero reports success.
            mAnimator.SetTrigger("Buy");
            SoundManager.Instance.PlayUnlock();
        }
    }

    public void UpgradeHero()
    {
        // The charge is the multiplied upgrade price up to Level + mMultiplier. The hero is
        // upgraded only if Pay succeeds, so a failed payment changes nothing.
        if (Player.Pay(Currency.CoinSack(Hero.GetUpgradeWithMultiplier(Hero.Level + mMultiplier).Coins)))
        {
            Hero.Upgrade(Hero.Level + mMultiplier);
            mAnimator.SetTrigger("Up");
            SoundManager.Instance.PlayUpgrade();
            NewlyAddedIndicator.SetActive(false);
        }
    }

    private void CheckForAbility()
    {
        foreach (HeroAbility ability in Hero.Abilities)
        {
            // Only Pending abilities not already queued are added, so repeated ready events do not
            // create duplicate entries.
            if (ability.State == HeroAbilityState.Pending && !mAbility.Contains(ability))
            {
                mAbility.Add(ability);
            }
        }

    }

    public void AbilityUnlock()
    {
        // This reads mAbility[0]. The ability button is only activated by UpdateButtons when
        // mAbility has entries.
        double price = Hero.GetUpgradePrice(mAbility[0].UnlockLevel) *5;
        if (Player.Pay(Currency.CoinSack(price)))
        {
            mAnimator.SetTrigger("Buy");
            AddAbility(0);
            SoundManager.Instance.PlayUnlock();
        }
    }

    void AddAbility(int index)
    {
        mAbility[index].Purchase(false);
        // The icon slot comes from the ability's AbilityIndex, and so does the image taken from
        // HeroData.Abilities.
        AbilitiesIcon[mAbility[index].AbilityIndex].sprite = Hero.HeroData.Abilities[mAbility[index].AbilityIndex].AbilityImage;
        // Removing the bought ability moves the next queued one to index 0, which UpdateButtons
        // then offers.
        mAbility.Remove(mAbility[index]);
        UpdateButtons();
    }

    void OnHeroKilled(Hero hero, bool isLoading = false)
    {
        if (hero == Hero)
        {
            UpdateBuyBackUI(true);
            // The coroutine runs on GameManager, not on this card, so it keeps running if this
            // card's object is disabled.
            GameManager.Instance.StartCoroutine(UpdateBuyBackTimer());
        }
    }

    void OnHeroRevived(Hero hero, bool boughtBack)
    {
        if (hero == Hero)
        {
            UpdateBuyBackUI(false);
        }
    }

    IEnumerator UpdateBuyBackTimer()
    {
        // Both texts update once per second. The loop ends on the first check after the hero
        // leaves the Killed state.
        while (Hero.State == HeroState.Killed)
        {
            RebornTimer.text = MathHelper.GetTimeStringWithoutTicks(Hero.ResurrectionRemainingTime);
            RebornPrice.text = Hero.GetBuyBackPrice().Gems.ToString();

            yield return new WaitForSeconds(1);
        }
    }

    public void UpdateAbilities()
    {
        // The icon slot is the ability's position in Hero.Abilities, and only Purchased abilities
        // get their image.
        for (int i = 0; i < Hero.Abilities.Count; i++)
        {
            HeroAbility ability = Hero.Abilities[i];
            if (ability.State == HeroAbilityState.Purchased)
            {
                AbilitiesIcon[i].sprite = ability.Data.AbilityImage;
            }
        }
    }

    public void RebornButton()
    {
        // This card's UI is not changed here; OnHeroRevived hides the revive panel.
        Hero.BuyBack();
    }

    void UpdateBuyBackUI(bool active)
    {
        // The killed view swaps the DPS label for the Die and Reborn objects, and passing false
        // restores it.
        DPS.gameObject.SetActive(!active);
        Die.SetActive(active);
        Reborn.SetActive(active);
    }
}
