/*
 * Runs the prestige reset. An online check fetches the player's fraud count, and after a
 * successful check the game saves online and starts a timed coroutine. That coroutine grants a
 * relic reward, consumes one potion, readies each prestige client and saves locally. It then
 * destroys the destructible singletons and reloads the main scene. The reward adds a hero-level
 * part, a stage part and two bonuses that repeat that base, then scales the total down by the
 * fraud count stored during the check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Dreams.Network;
using UnityEngine;

public class Prestige : MonoBehaviour
{
    private static int mLoadingIndex;
    private static bool mInProgress = false;
    private static int mFraudCount;

    public delegate void PrestigeCheckedCallback(bool connected, int fraudCount);

    private static System.Action onPrestigeDone;

    public static bool InProgress
    {
        get { return mInProgress; }
    }

    public static int HeroLevelReward
    {
        get
        {
            int sum = 0;
            foreach (var hero in Singleton<GameManager>.Instance.Heroes)
                if (hero.Contracted)
                    sum += hero.Level;
            
            // Integer division, so for example contracted levels totalling 2500 give 2.
            return sum / 1000;
        }
    }

    public static int StageCompletionReward
    {
        get
        {
            // For example, stage 150 gives (10 - 5)^1.7, about 15.4. With a prestige relic stat of
            // 0 the reward is 15. The Max clamps results below zero.
            float reward = Mathf.Max(Mathf.Pow(GameManager.CurrentStage.Level / 15 - 5, 1.7f), 0);
            reward *= 1 + StatManager.GetStat(BonusCategory.ArtifactPrestigeRelic);
            return (int) reward;
        }
    }

    
    
    public static int FullTeamAliveReward
    {
        get
        {
            bool noHero = true;
            foreach (var hero in Singleton<GameManager>.Instance.Heroes)
            {
                // Any killed hero cancels the bonus, and so does having no contracted hero.
                // Otherwise it repeats the hero and stage base.
                if (hero.State == HeroState.Killed)
                    return 0;
                else
                if (hero.Contracted)
                    noHero = false;
            }
            return noHero ? 0 : HeroLevelReward + StageCompletionReward;
        }   
    }

    public static int PotionReward
    {
        get
        {
            // Repeats the base when the player holds a potion. ExecuteImp pays that potion only
            // after the reward is granted.
            return Player.Potions.Potions > 0 ? HeroLevelReward + StageCompletionReward : 0;
        }

    }


    public static int TotalReward
    {
        get
        {
            int final = HeroLevelReward + StageCompletionReward + FullTeamAliveReward + PotionReward;
            // Each fraud removes 10 percent, capped at 50. For example, a base of 100 with 2
            // frauds gives 80. mFraudCount comes from the last CheckPrestigeOnline call.
            float fraudPercentage = (100 - GetFraudReductionPercent(mFraudCount)) * 0.01f;
            return Mathf.RoundToInt(final * fraudPercentage);
        }
    }

    public static int GetFraudReductionPercent(int fraudCount)
    {
        return 10 * Math.Min(fraudCount, 5);
    }




    private static void CancelLoading()
    {
       
        Loading.Stop(mLoadingIndex);
    }

    public static void Execute()
    {
        onPrestigeDone = null;
        // The loading indicator is stopped after the check in both branches. On success the
        // coroutine stops it again.
        mLoadingIndex = Loading.Start("در حال بررسی");

        CheckPrestigeOnline((connected, frauds) =>
        {
            if (!connected)
            {
                Dialog.Show(DialogType.Dialog, "لطفا گوشی خود را به اینترنت متصل کنید.");
            }
            else
            {
                AchievementManager.RecordProgress(AchievementType.PrestigeCount, 1);
                Statistic.Increase(StatisticType.TotalPerestige, 1);

                // SavedOnline reacts only to the NotRegistered and NoConnection results. The
                // coroutine starts without waiting for the save.
                Singleton<GameManager>.Instance.OnOnlineSave += SavedOnline;
                Singleton<GameManager>.Instance.SaveDataOnlineReliably();
                Singleton<GameManager>.Instance.StartCoroutine(ExecuteImp());
            }

            CancelLoading();
        });
    }

    public static void Execute(System.Action onDone)
    {
        // Same flow as the parameterless overload, except that onDone runs after the scene reload
        // is requested.
        onPrestigeDone = onDone;
        mLoadingIndex = Loading.Start("در حال بررسی");

        CheckPrestigeOnline((connected, frauds) =>
        {
            if (!connected)
            {
                Dialog.Show(DialogType.Dialog, "لطفا گوشی خود را به اینترنت متصل کنید.");
            }
            else
            {
                AchievementManager.RecordProgress(AchievementType.PrestigeCount, 1);
                Statistic.Increase(StatisticType.TotalPerestige, 1);

                Singleton<GameManager>.Instance.OnOnlineSave += SavedOnline;
                Singleton<GameManager>.Instance.SaveDataOnlineReliably();
                Singleton<GameManager>.Instance.StartCoroutine(ExecuteImp());
            }

            CancelLoading();
        });
    }

    private static void SavedOnline(GameManager.OnlineSaveState saveState)
    {
        // Unsubscribes first, so the handler acts on a single save result.
        Singleton<GameManager>.Instance.OnOnlineSave -= SavedOnline;

        if (saveState == GameManager.OnlineSaveState.NotRegistered)
        {
            Dialog.Show(DialogType.Question, "لطفا از بازی خارج شوید و دوباره وارد بازی شوید.",
                delegate
                {
                    Application.Quit();
                    // Quit has no effect in the editor, so the editor instead stops loading and
                    // shows a notice.
                    if (Application.isEditor)
                    {
                        CancelLoading();
                        Dialog.Show(DialogType.Dialog, "مثلا از بازی خارج شدید\u200D!");
                    }
                }, false);
        }
        else if (saveState == GameManager.OnlineSaveState.NoConnection)
        {
            CancelLoading();
            Dialog.Show(DialogType.Dialog, "لطفا گوشی خود را به اینترنت متصل کنید.");
        }
    }

    public static void CheckPrestigeOnline(PrestigeCheckedCallback callback)
    {
        
        Net.Post(GameServices.PlayerFrauds, Player.ID.ToString(), (response) =>
        {
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // A 200 response body is parsed as the fraud count. Any other status reports not
                // connected with zero frauds.
                mFraudCount = int.Parse(Net.GetDecodedResponse(response));
                callback.Invoke(true, mFraudCount);
            }
            else
            {
                callback.Invoke(false, 0);
            }
        });
    }

    private static IEnumerator ExecuteImp()
    {
        Singleton<CoinPool>.Instance.CollectAllCoin();
        mInProgress = true;
        Tournaments.PrepareForPrestige();
        Singleton<UIManager>.Instance.PrestigTransition.SetPrestige(true);
        Singleton<UIManager>.Instance.gameObject.SetActive(false);
        // The timings are 1.1 seconds before the particle effect and 4 more seconds before the
        // reward.
        CancelLoading();
        InputManager.TouchEvents = false;
        Singleton<Arash>.Instance.Anim.SetTrigger("Perestig");
        foreach (var hero in Singleton<GameManager>.Instance.Heroes)
            hero.StopAttacking();

        yield return new WaitForSeconds(1.1f);
        Singleton<Arash>.Instance.PretigeParticle.SetActive(true);
        yield return new WaitForSeconds(4);

        // The reward is credited before the clients reset, because TotalReward reads hero levels,
        // stage and potions as they stand before the reset.
        Player.AddCredit(Currency.RelicSack(TotalReward));
        Player.Pay(Currency.PotionSack(1));

        foreach (var prestigeClient in ListPrestigeClients())
            prestigeClient.GetReady();

        // Saves locally before the singletons are destroyed and the scene is reloaded.
        FindObjectOfType<DataStore>().Save();

        foreach (var mono in FindObjectsOfType<SingletonBehaviour>())
            if (!(mono is IUndestructible))
                Destroy(mono);

        InputManager.TouchEvents = true;
        mInProgress = false;
        SceneExtensions.Load(Scenes.MainGame, false);
        if (onPrestigeDone != null)
            onPrestigeDone.Invoke();
    }

    private static List<IPrestigeClient> ListPrestigeClients()
    {
        // Clients are readied in this order: player, each ability, Arash, each hero, then
        // GameManager.
        List<IPrestigeClient> result = new List<IPrestigeClient>();
        result.Add(Singleton<Player>.Instance);
        foreach (Ability ability in Singleton<Arash>.Instance.Abilities)
            result.Add(ability);
        result.Add(Singleton<Arash>.Instance);
        foreach (Hero hero in Singleton<GameManager>.Instance.Heroes)
            result.Add(hero);
        result.Add(Singleton<GameManager>.Instance);
        return result;
    }
}
