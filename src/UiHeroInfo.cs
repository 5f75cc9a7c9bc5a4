using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail window for one hero: name, description, level, damage and its skills.
/// </summary>
public class UiHeroInfo : UIWindow
{
    public Image HeroImage;
    public Text NameText;
    public Text DescriptionText;
    public Text LevelText;
    public Text DpsText;
    /// <summary>
    /// One text per skill slot, in the order of Hero.Abilities.
    /// </summary>
    public Text[] SkillTexts;

    public void ShowInfo(Hero hero)
    {
        HeroImage.sprite = hero.HeroData.HeroImage;
        NameText.text = hero.HeroData.NameFa;
        DescriptionText.text = hero.HeroData.Description;
        LevelText.text = hero.Level.ToString();
        DpsText.text = "DPS:" + Number.ToString(hero.DPS);

        for (int i = 0; i < hero.Abilities.Count && i < SkillTexts.Length; i++)
        {
            HeroAbility ability = hero.Abilities[i];
            // A skill not bought yet shows the level that unlocks it.
            SkillTexts[i].text = ability.Data.Bonus.Amount + " %" + ability.Data.Bonus.Category.Description() +
                (ability.State == HeroAbilityState.Purchased ? string.Empty : " (" + ability.UnlockLevel + ")");
        }
    }
}
