/*
 * Prestige window. Opening it disables touch events and runs the online prestige check behind a
 * loading indicator. The check's callback refreshes the warning, the reward breakdown, the potion
 * count and the fraud penalty text. Pressing prestige asks for confirmation through Dialog; on OK
 * the window closes before Prestige.Execute is called. Closing the window re-enables touch events.
 */
using Dreams;
using UnityEngine;
using UnityEngine.UI;

public class UIPrestigeWindow : UIWindow
{
    public Text HeroesLevelRelic;
    public Text StageLevelRelic;
    public Text AllHeroesAliveRelic;
    public Text PrestigePotionRelic;
    public Text AllRelic;
    public Text MajooneRastgariText;
    public Text PrecentText;
    public Text WarningText;
    void OnEnable()
    {
        InputManager.TouchEvents = false;
        int loadingId = Loading.Start("در حال ارتباط با سرور");
        Prestige.CheckPrestigeOnline((connected, frauds) =>
        {
            Loading.Stop(loadingId);
            RefreshData(connected, frauds);
        });

    }

    /// <summary>
    /// The dialog uses the default closable setting, so it closes itself in Ok before this callback
    /// runs.
    /// </summary>
    public void PrestigeButton()
    {
        Dialog.Show(DialogType.Question, "آیا مطمئن هستید می خواهید رستگاری انجام دهید؟", () =>
        {
            CloseWindow();
            Prestige.Execute();
        });
    }

    public void RefreshData(bool connected, int frauds)
    {

        // Each branch sets both color and text because the same Text is reused across openings:
        // red for offline or fraud, white for the informational default.
        if (!connected)
        {
            WarningText.color = Color.red;
            WarningText.text = "برای رستگاری شما نیاز به اتصال به اینترت دارید،لطفا به اینترنت متصل شوید";
        }
        else if (frauds > 0)
        {
            WarningText.color = Color.red;
            WarningText.text = $"شما {frauds} بار زمان گوشي خود را تغيير داده ايد.به همين دليل از اين رستگاری%{Prestige.GetFraudReductionPercent(frauds)} کمتر ميراث بدست مي آوريد لطفا ديگر اين کار را انجام ندهيد.";
        }
        else
        {
            WarningText.color = Color.white;
            WarningText.text = "با رستگاری شما به مرحله یک باز می گردید اما با قدرت و سرعت بیشتری پیش می روید و دشمنان را نابود میکنید";
        }

        HeroesLevelRelic.text = Prestige.HeroLevelReward.ToString();
        StageLevelRelic.text = Prestige.StageCompletionReward.ToString();
        AllHeroesAliveRelic.text = Prestige.FullTeamAliveReward.ToString();
        PrestigePotionRelic.text = Prestige.PotionReward.ToString();
        AllRelic.text = Prestige.TotalReward.ToString();
        MajooneRastgariText.text = $"معجون رستگاری ){Player.Potions.Potions}(";
        // The penalty appears only when frauds is above 0. For example, if
        // GetFraudReductionPercent returned 10 this would read "-10%"; otherwise it is blank.
        PrecentText.text = frauds > 0 ? "-" + Prestige.GetFraudReductionPercent(frauds) + "%" : "";
    }


    void OnDisable()
    {
        InputManager.TouchEvents = true;
    }
}
