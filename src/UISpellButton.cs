/*
 * Drives one ability button from GameManager's ability-state events. The handler shows or hides
 * the button and charge overlay and resets fills and texts. It enables Update only while the
 * ability is firing or charging, so the per-frame timer and fill run just then. Start calls the
 * handler once to match the current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpellButton : MonoBehaviour
{
    public Text TimerText;
    public Image SpellIcon;
    public Image SpellIconCharge;
    public GameObject SpellChargeOverlay;
    public GameObject SpellButton;
    public GameObject AbilityUpgradeButton;
    public Text SpellRechargeGemText;
    public Ability Ability;

    void Start()
    {
        Singleton<GameManager>.Instance.OnAbilityStateChanged += AbilityStateChanged;
        // The handler does not read the previous state, so any value works here.
        AbilityStateChanged(Ability, AbilityState.Invalid, false);
    }

    void Update()
    {
        if (Ability.State == AbilityState.Firing)
        {
            TimerText.text = MathHelper.GetTimeStringWithoutTicks(Ability.RemainingTime);
            // The fill is the remaining share of Duration; for example, 3 of 10 seconds left gives
            // 0.3, so the icon empties as time runs out.
            SpellIcon.fillAmount = Ability.RemainingTime / Ability.Duration;
        }
        else if (Ability.State == AbilityState.Charging)
        {
            TimerText.text = MathHelper.GetTimeStringWithoutTicks(Ability.RemainingTime);
            SpellIconCharge.fillAmount = Ability.RemainingTime / Ability.Duration;
            SpellRechargeGemText.text = Ability.GetBuyBackGemPrice().ToString();
        }
    }
   
    void AbilityStateChanged(Ability ability, AbilityState prevState, bool isLoading)
    {
        if (ability != Ability)
        {
            return;
        }
        SpellButton.SetActive(ability.State != AbilityState.Invalid);
        SpellChargeOverlay.SetActive(ability.State == AbilityState.Charging);
        // Turning enabled off stops Update, so the Ready and Invalid states do no per-frame work.
        enabled = ability.State == AbilityState.Firing || ability.State == AbilityState.Charging;

        if (ability.State == AbilityState.Ready)
        {
            TimerText.text = string.Empty;
            SpellIcon.fillAmount = 1;
            SpellIconCharge.fillAmount = 1;
            SpellRechargeGemText.text = string.Empty;
        }
        else if (ability.State == AbilityState.Firing)
        {
            SpellIconCharge.fillAmount = 1;
            SpellRechargeGemText.text = string.Empty;
        }
        else if (ability.State == AbilityState.Charging)
        {
            SpellIcon.fillAmount = 1;
            // While charging, Update replaces this text with the buy-back gem price every frame.
            SpellRechargeGemText.text = "---";
        }
    }
    public void BuyChargeTimeButton()
    {
        Ability.BuyChargeTime();
    }
}
