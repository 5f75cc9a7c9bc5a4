/*
 * Info popup for a perk: fills in the name, duration, icon and description, with the description
 * formatted using a money-rain amount.
 */
using UnityEngine.UI;

public class UIPerkInfo : UIWindow {

    public Text Name;
    public Text ExplainText;
    public Text TimeText;
    public Image Icone;


    public void Show(Perk perk) {
        OpenWindow();
        Name.text = perk.Name;
        // Uses the same amounts as the perk card: the stage reward times 10000 for BigMoneyRain,
        // otherwise times 1700 for every other perk type.
        ExplainText.text = string.Format(perk.Descreption,(perk.Type == Perks.BigMoneyRain) ? GameManager.CurrentWave.StageReward * 10000 : GameManager.CurrentWave.StageReward * 1700);
        TimeText.text = MathHelper.GetTimeString(perk.Duration);
        Icone.sprite = perk.PerkSprite;
    }
}
