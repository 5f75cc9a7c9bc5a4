/*
 * Artifact gate window: shows one of two panels with chances, cost, caps and the event score, and
 * Buy asks ArtifactManager for a new rare artifact.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewArtifactWindow : UIWindow
{
    public GameObject[] Panel;
    public Text RareChance;
    public Text EpicChance;
    public Text Cost;
    public GameObject EventScore;
    public Text EventScoreText;
    public Text SpecialAlert;
    public Text NormalAlert;

    /// <summary>
    /// index must be 0 or 1, since Panel[1 - index] hides the other of exactly two panels. The rare
    /// chance is 100 minus the epic chance, so an epic chance of 30 shows a rare chance of 70.
    /// </summary>
    public void OpenWindow(int index) {
        OpenWindow();
        Panel[1 - index].SetActive(false);
        Panel[index].SetActive(true);
        EventScore.SetActive(Singleton<SpecialEventManager>.Instance.StateOfEvent == EventState.Registered);
        EventScoreText.text = string.Format("{0} امتياز رويداد", SpecialEventManager.GetScore(EventScoreForActvity.BuyRareArtifact));
        RareChance.text = "شانس عتيقه هاي کمیاب: %" + (100 - Singleton<ArtifactManager>.Instance.GetEpicChance()).ToString();
        EpicChance.text = "شانس عتيقه هاي ناياب: %" + Singleton<ArtifactManager>.Instance.GetEpicChance().ToString();
        // When ArtifactManager restricts rare artifacts, a fixed notice replaces the price.
        Cost.text = ArtifactManager.RareRestricton() ? "نمی توانید بگیرید" : MathHelper.NumberSplit(ArtifactManager.NextRareArtifactCost()) + " تومان";
        SpecialAlert.text = string.Format("با هر بار خريد عتيقه از اين دروازه شانس بدست آوردن عتيقه ناياب شما 10% بيشتر ميشود ، شما از اين دروازه {0} عتیقه مي توانيد داشته باشید",Singleton<ArtifactManager>.Instance.SpecialCap);
        NormalAlert.text = string.Format("شما از اين دروازه {0} عتیقه مي توانيد داشته باشید", Singleton<ArtifactManager>.Instance.NormalCap);
    }

    public void Buy() {
        ArtifactManager.NewRareArtifact();
    }
}
