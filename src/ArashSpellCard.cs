/*
 * Spell card UI for one Ability. It refreshes whenever it is enabled, and again whenever the
 * GameManager reports that this card's ability was upgraded or changed state. The card shows
 * either an availability notice for a locked ability or its level, next-level stat and upgrade
 * price. The upgrade button forwards to Ability.Upgrade.
 */
using UnityEngine.UI;
using UnityEngine;

public class ArashSpellCard : MonoBehaviour
{
    public Ability Ability;
    public Text SpellLevelText;
    public Text SpellUpgradCostText;
    public Text NextStat;
    public Text NameText;
    public GameObject[] DisableGameObject;
    public GameObject CostWindow;
    public Button UpgradButton;
    public Text LevelRich;

    private void OnEnable()
    {
        Refresh();
    }

    private void Start()
    {
        // The subscriptions are made in Start, so events raised before the first frame do not
        // reach this card. The handlers ignore events for other abilities.
        Singleton<GameManager>.Instance.OnAbilityUpgraded += OnAbilityUpgraded;
        Singleton<GameManager>.Instance.OnAbilityStateChanged += this.AbilityStateChanged;
        NameText.text = this.Ability.Name;
    }

    public void UpgradeSpell()
    {
        // A locked ability cannot be upgraded. A sound plays only when Upgrade reports success.
        if (Ability.State == AbilityState.Invalid) return;

        if (Ability.Upgrade())
            Singleton<SoundManager>.Instance.PlayUpgrade();
    }

    public void ShowInfo()
    {
        Singleton<UIManager>.Instance.SpellInfo.ShowSpellInfo(this.Ability);
    }


    private void OnAbilityUpgraded(Ability ability, bool isLoading)
    {
        if (ability == Ability)
            Refresh();
    }

    private void AbilityStateChanged(Ability ability, AbilityState prevState, bool isLoading)
    {
        if (ability == this.Ability)
            this.Refresh();
    }

    public void Refresh()
    {
        // The locked state shows a localized notice with the required level, hides the cost
        // window, and turns on every blocking object.
        if (Ability.State == AbilityState.Invalid)
        {
            LevelRich.text = "قابل دسترس در سطح " + Ability.AvailablityLevel;
            CostWindow.SetActive(false);
            SpellLevelText.text = " ";
            foreach (var x in DisableGameObject) x.SetActive(true);
        }
        else
        {
            // Ability.Explain is a format string whose placeholder is filled with LevelUpStat.
            NextStat.text = string.Format(Ability.Explain, Ability.LevelUpStat);
            SpellLevelText.text = Ability.Level.ToString();
            LevelRich.text = string.Empty;
            CostWindow.SetActive(true);
            SpellUpgradCostText.text = Number.ToString(Ability.GetUpgradePrice().Coins);
            // The blocking objects are shown only while the player's coins do not cover the next
            // upgrade price.
            foreach (var x in DisableGameObject) x.SetActive(!Player.Coins.Covers(Ability.GetUpgradePrice()));
        }
    }
}
