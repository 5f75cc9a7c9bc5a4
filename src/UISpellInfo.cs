/*
 * Opens a details window for an ability, filling in its image, name, level and timings. The
 * description's format placeholder receives Level times LevelUpStat; for example, level 4 with a
 * stat of 2.5 gives 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpellInfo : UIWindow
{
    public Image SpellImage;
    public Text Name;
    public Text Level;
    public Text Description;
    public Text Duration;
    public Text ChargTime;
    public void ShowSpellInfo(Ability ability)
    {
        OpenWindow();
        SpellImage.sprite = ability.Image;
        Name.text = ability.Name;
        Level.text = ability.Level.ToString();
        var value = ability.Level * ability.LevelUpStat;
        Description.text = string.Format(ability.Explain, value);
        Duration.text = MathHelper.GetTimeString(ability.FireDuration);
        ChargTime.text = MathHelper.GetTimeString(ability.ChargeDuration);
    }
}
