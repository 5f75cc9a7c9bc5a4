using UnityEngine.UI;

/// <summary>
/// Shows the code of the physical prize that the special event gave, which the player hands in to
/// receive it.
/// </summary>
public class UIEventGift : UIWindow
{
    public Text PrizeText;
    public Text CodeText;

    void OnEnable()
    {
        PrizeText.text = SpecialEventManager.TranslatePrize(Singleton<SpecialEventManager>.Instance.PrizeType);
        CodeText.text = Singleton<SpecialEventManager>.Instance.Code;
    }
}
