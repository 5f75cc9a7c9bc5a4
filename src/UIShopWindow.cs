/*
 * Builds the shop strip once at start with one card per perk, per active in-app product and per
 * unclaimed social network, all under the same container. The container's RectTransform widens by
 * 140 units for each card, so its width tracks the card count. UISocialCard narrows it by the same
 * amount when it removes itself.
 */
using Dreams;
using UnityEngine;
using UnityEngine.UI;

public class UIShopWindow : MonoBehaviour
{
    public GameObject PerkCard;
    public GameObject InAppPurchesCard;
    public GameObject SocialCard;
    public GameObject PerkCardParent;
    void Start()
    {
        Transform perkParent = PerkCardParent.transform;
        var pcRect = PerkCardParent.GetComponent<RectTransform>();
        foreach (var perk in PerkManager.Perks)
        {
            UIPerkCard perkCard = GameObject.Instantiate(PerkCard, perkParent.position, perkParent.rotation, perkParent).GetComponent<UIPerkCard>();
            perkCard.Perk = perk;
            // The card for either money-rain perk has its message flag set.
            if (perk.GetComponent<BigMoneyRainPerk>() || perk.GetComponent<MoneyRainPerk>())
            {
                perkCard.isShowMsg = true;
            }
            pcRect.sizeDelta += new Vector2(140, 0);
        }

        // Products are added in reverse array order, skipping inactive ones.
        for (int i = Singleton<IAPData>.Instance.IAPContent.Length - 1; i >= 0; i--)
        {
            if (!Singleton<IAPData>.Instance.IAPContent[i].active)
                continue;
            UIIAPCard iapCard = GameObject.Instantiate(InAppPurchesCard, perkParent.position, perkParent.rotation, perkParent).GetComponent<UIIAPCard>();
            iapCard.SetData(Singleton<IAPData>.Instance.IAPContent[i]);
            pcRect.sizeDelta += new Vector2(140, 0);
        }

        foreach (var item in Singleton<SocialNetWorkManager>.Instance.SocialNetworks)
        {
            if (item.Claimed == false)
            {
                UISocialCard socialCard = GameObject.Instantiate(SocialCard, perkParent.position, perkParent.rotation, perkParent).GetComponent<UISocialCard>();
                socialCard.SetData(item);
                pcRect.sizeDelta += new Vector2(140, 0);
            }
        }
    }
}
