/*
 * Prestige confirmation window used in the tournament flow. When enabled it blocks touch events
 * and shows a loading indicator while the online prestige check runs. The check's callback then
 * fills the relic reward texts and a warning line from its connected and fraud results. Confirming
 * closes the window and hands off to Tournaments rather than running prestige here. Disabling the
 * window restores touch events.
 */
using Dreams;
using UnityEngine;
using UnityEngine.UI;

public class UIPrestigeTournoment : UIWindow
{
    public Text HeroesLevelRelic;
    public Text StageLevelRelic;
    public Text AllHeroesAliveRelic;
    public Text PrestigePotionRelic;
    public Text AllRelic;
    public Text MajooneRastgariText;
    public Text WarningText;

    void OnEnable()
    {
        InputManager.TouchEvents = false;
        int loadingId = Loading.Start("در حال ارتباط با سرور");
        Prestige.CheckPrestigeOnline((connected, frauds) =>
        {
            Loading.Stop(loadingId);
            RefreshData(connected,frauds);
        });
    }

    public void PrestigeButton()
    {
        CloseWindow();
        Tournaments.UserApprovedPrestige();
    }

    public void RefreshData(bool connected, int frauds)
    {
        // Being offline takes priority over the fraud count. With neither problem the warning is
        // cleared, so no stale message from an earlier opening stays on screen.
        if (!connected)
        {
            WarningText.text = "برای رستگاری شما نیاز به اتصال به اینترت دارید،لطفا به اینترنت متصل شوید";
        }
        else if (frauds > 0)
        {
            WarningText.text = $"شما {frauds} بار زمان گوشي خود را تغيير داده ايد.به همين دليل از اين رستگاری%{Prestige.GetFraudReductionPercent(frauds)} کمتر ميراث بدست مي آوريد لطفا ديگر اين کار را انجام ندهيد.";
        }
        else
        {
            WarningText.text = "";
        }

        // The reward figures are filled in whatever the check's result, including when it could
        // not connect.
        HeroesLevelRelic.text = Prestige.HeroLevelReward.ToString();
        StageLevelRelic.text = Prestige.StageCompletionReward.ToString();
        AllHeroesAliveRelic.text = Prestige.FullTeamAliveReward.ToString();
        PrestigePotionRelic.text = Prestige.PotionReward.ToString();
        AllRelic.text = Prestige.TotalReward.ToString();
        MajooneRastgariText.text = $"معجون رستگاری ){Player.Potions.Potions}(";
    }


    void OnDisable()
    {
        InputManager.TouchEvents = true;
    }
}
