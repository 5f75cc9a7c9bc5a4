/*
 * Fills one tournament prize row with a rank's title and its gem, tournament point and prestige
 * potion rewards, each followed by a unit label. The row can also be highlighted as the player's
 * own.
 */
using Dreams;
using UnityEngine;
using UnityEngine.UI;

public class UIRankPrize : MonoBehaviour
{
    public Text Title;
    public Text GemReward;
    public Text TournomentReward;
    public Text PerstigePotion;
    public GameObject HighLight;

    public void SetData(TournomentRank rank, bool myPrize = false)
    {
        this.Title.text = rank.TitleName;
        this.GemReward.text = rank.GemReward.ToString() + " الماس";
        this.TournomentReward.text = rank.TounomentReward.ToString() + " امتیاز مسابقه";
        this.PerstigePotion.text = rank.PerestigePotion.ToString() + " معجون رستگاری";

    }

    public void SetMyLocation(bool myPrize)
    {
        // A row without a highlight object accepts the call and does nothing.
        if (HighLight!=null)
        {
            HighLight.SetActive(myPrize);
        }

        
    }

}
