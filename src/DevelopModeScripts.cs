/*
 * Developer panel, visible only in the editor or in debug builds, that shows frame time, screen
 * resolution and the current stage reward each frame and exposes public debug actions. The actions
 * add or remove currency scaled by the current wave's stage reward, charge every perk once, hit
 * the enemy, toggle health bars, skip the tutorial, call a fairy reward when a video ad is
 * available, and post profiler data. Clearing history or deleting the player asks for confirmation
 * and posts the device ID to the server. On an OK reply it shuts down the DataStore, which purges
 * local snapshots and stops further saves.
 */
using static Dreams.Network;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dreams;


public class DevelopModeScripts : MonoBehaviour
{
    /// <summary>
    /// Multiplier on the current stage reward used by AddCredit and RemoveCredit.
    /// </summary>
    public Number CoinMultiply;
    /// <summary>
    /// Smoothed frame time in seconds.
    /// </summary>
    float mDeltaTime;

    [Header("UI")]
    public GameObject DevelopModePanel;
    public Text FpsText;
    public Text StageGoldText;
    public Text REsolutionText;
    [Header("Debug Call")]
    bool mPanelOpen;

    #region Unity Methods
    void Awake()
    {
        // The panel object is shown only in the editor or in debug builds.
        DevelopModePanel.SetActive(Application.isEditor || Debug.isDebugBuild);
        if (Application.isEditor)
            Application.runInBackground = true;
    }
    void Update()
    {
        // Nothing updates until a wave exists, since the stage text reads it.
        if (GameManager.CurrentWave == null)
            return;
        StageGoldText.text = "Stage Gold " + Number.ToString(GameManager.CurrentWave.StageReward);

        //FPS
        mDeltaTime += (Time.deltaTime - mDeltaTime) * 0.1f;
        // mDeltaTime moves 10% toward each new frame delta: an average of 0.02 and a 0.03 s frame
        // give 0.021, shown as 21.0 ms (48 fps).
        int w = Screen.width, h = Screen.height;
        float msec = mDeltaTime * 1000.0f;
        float fps = 1.0f / mDeltaTime;
        FpsText.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        REsolutionText.text = w.ToString() + ":" + h.ToString();
    }
    #endregion
    #region Debug Methods
    public void DealDamage()
    {
        // Attacks for half of the wave's HP; only a valid attack is registered as a hit.
        Attack attack = EnemyManager.Instance.Attack(Arash.Instance, GameManager.CurrentWave.WaveHP * 0.5, TargetLimb.Max, null);
        if (attack.Valid)
            EnemyManager.Instance.RegisterAttackHit(attack);
    }
    public void AddCredit()
    {
        // Stage reward 200 with CoinMultiply 5 grants 1000 coins.
        Currency coin = Currency.CoinSack(GameManager.CurrentWave.StageReward * (double)CoinMultiply);
        Player.AddCoin(coin);
        UIManager.ShowReward(RewardType.NormalGold, -1, coin.ToString());
    }
    public void ShowStats()
    {
        Log.d("Device ID: " + Player.DeviceID);
        StartCoroutine(StatManager.PrintStatsOneByOne());
    }
    public void RemoveCredit()
    {
        // Takes away the same amount that AddCredit would grant.
        Currency coin = Currency.CoinSack(GameManager.CurrentWave.StageReward * (double)CoinMultiply);
        Player.Pay(coin);
    }
    public void AddGem()
    {
        Currency gem = Currency.GemSack(100);
        Player.AddGem(gem);
        UIManager.ShowReward(RewardType.SuperGem, -1, gem.ToString());
    }
    public void HealthBar()
    {
        Enemy.HealthBarVisible = !Enemy.HealthBarVisible;
    }
    public void AddPotion()
    {
        Currency potion = Currency.PotionSack(5);
        Player.AddCredit(potion);
    }
    public void AddPerkCount()
    {
        // Adds one charge to every perk.
        foreach (var perk in PerkManager.Perks)
            perk.Charge(1);
    }
    public void SkipTutorial()
    {
        TutorialManager.Instance.SkipTutorial();
    }
    public void AddRelic()
    {
        Currency relic = Currency.RelicSack(100);
        Player.AddRelic(relic, transform);
        UIManager.ShowReward(RewardType.Relic, -1, relic.ToString());
    }
    public void AddTournamentPoint()
    {
        Player.AddTournamentPoint(Currency.TournamentPointSack(100));
    }
    public void ClearPlayerHistory()
    {
        // Server actions need a registered player; otherwise only a message is shown.
        if (!Player.Registered)
            Dialog.Show(DialogType.Dialog, "بازیکن در سرور ثبت‌نام نشده است.");

        else Dialog.Show(DialogType.Question, "آیا می‌خواهید سابقه بازیکن را پاک کنید؟", () =>
        {
            // Runs only after the player confirms, and the reply's status decides which message
            // follows.
            Net.Post(GameServices.ClearHistory, Player.DeviceID, (response) =>
           {
               if (response.StatusCode == System.Net.HttpStatusCode.OK) // this means the player history is successfully cleared now
               {
                   Dialog.Show(DialogType.Dialog, "سابقه بازیکن از سرور پاک شد.");
                   // Local data is purged only after the server reports success.
                   DeletePlayerCache();
               }
               else
               {
                   Dialog.Show(DialogType.Dialog, "بازیکن برای پاک شدن سابقه مجاز نیست.");
               }
           });
        });
    }
    public void DeletePlayer() {
        if (!Player.Registered)
            Dialog.Show(DialogType.Dialog, "بازیکن در سرور ثبت‌نام نشده است.");

        else Dialog.Show(DialogType.Question, "آیا می‌خواهید بازیکن را پاک کنید؟", () =>
        {
            // Same flow as ClearPlayerHistory, aimed at the delete-player service.
            Net.Post(GameServices.DeletePlayer, Player.DeviceID, (response) =>
            {
                if (response.StatusCode == System.Net.HttpStatusCode.OK) // this means the player is successfully deleted now
                {
                    Dialog.Show(DialogType.Dialog, "بازیکن از سرور پاک شد.");
                    DeletePlayerCache();
                }
                else
                {
                    Dialog.Show(DialogType.Dialog, "بازیکن برای پاک شدن مجاز نیست.");
                }
            });
        });
    }
    void DeletePlayerCache()
    {
        // ShutDown on the first DataStore found deletes all snapshots and blocks its later saves.
        FindObjectOfType<DataStore>().ShutDown();
    }
    public void OpenDebugPanel()
    {
        // Toggles the panel state and sets the Animator's Press flag to match.
        mPanelOpen = !mPanelOpen;
        GetComponent<Animator>().SetBool("Press", mPanelOpen);
    }
    #endregion

    #region Profiler
    public void ProfilerData()
    {
        // Posts the player ID with the serialized profiler tree; no response handler is given.
        Dreams.Profiler.RequestData(root =>
        {
            var dict = new Dictionary<string, object>();
            dict["player_id"] = Player.ID;
            dict["data"] = root.JsonSerialize();
            Net.Post(GameServices.RecordPerformanceData, dict.ToJson(false), null);
        });
    }
    #endregion
    public void CallFairy()
    {
        // Picks one of three reward types at random, but only when a video ad is available.
        if (Advertisement.Has(Dreams.AdType.Video))
        {
            var rewards = new RewardType[] { RewardType.GanjeGharoon, RewardType.SuperGem, RewardType.SuperGold };
            Fairy.Instance.FairyReward.Reward(VariousExtensions.PickOne(rewards));
        }
        else Dialog.Show(DialogType.Dialog, "تبلیغی برای نمایش وجود ندارد.");
            
    }
}
