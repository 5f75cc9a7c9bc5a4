using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One wave of a stage. It spawns its enemies from the EnemyManager pools, keeps the HP and coins
/// it is worth, and tells its Stage when all its enemies are dead. The last wave of a stage is the
/// boss wave: the boss must die before the boss time runs out, or the boss kill fails.
/// </summary>
public class Wave
{
    #region Balance
    // HP of one enemy on stage 1; every stage multiplies it by HPGrowth.
    private const double BaseEnemyHP = 10;
    private const double HPGrowth = 1.5;
    // Coins an enemy is worth for each point of its HP.
    private const double GoldPerHP = 0.1;
    // The boss has the HP, and the coins, of this many enemies.
    private const int BossHPFactor = 10;
    #endregion

    #region Private containers
    private Stage mStage;
    private int mLevel;
    private WaveType mType;
    private WaveState mState;
    private double mWaveHP;
    private double mStageReward;
    private float mRemainingTime;
    private IEnumerator mBossCountdown;
    // The enemies of this wave still alive
    private List<Enemy> mEnemies = new List<Enemy>();
    #endregion

    /// <summary>
    /// The last wave of the stage is the boss wave; any other wave is, by chance, a golden cart.
    /// </summary>
    public Wave(Stage stage, int level)
    {
        mStage = stage;
        mLevel = level;

        var manager = Singleton<EnemyManager>.Instance;
        float cartChance = manager.GoldChestChance + StatManager.GetStat(BonusCategory.GoldenCartChance) + StatManager.GetStat(BonusCategory.ArtifactGoldenCartChance);
        if (level == manager.WaveCount)
            mType = WaveType.Boss;
        else if (UnityEngine.Random.Range(0f, 1f) < cartChance)
            mType = WaveType.GoldChest;
        else
            mType = WaveType.Normal;
    }

    #region Properties
    public int Level { get { return mLevel; } }

    /// <summary>
    /// What the stage-gold bonuses multiply every wave's coins by.
    /// </summary>
    public static double GoldMultiplier { get { return 1 + StatManager.GetStat(BonusCategory.StageGold) + StatManager.GetStat(BonusCategory.ArtifactStageGold); } }

    /// <summary>
    /// HP of all the wave's enemies at full health; the wave's health bar is measured against it.
    /// </summary>
    public double WaveHP { get { return mWaveHP; } }

    /// <summary>
    /// Coins a normal wave of this stage is worth; rewards elsewhere are counted in it.
    /// </summary>
    public double StageReward { get { return mStageReward; } }

    /// <summary>
    /// Seconds left to kill the boss; 0 for other waves.
    /// </summary>
    public float RemainingTime { get { return mRemainingTime; } }
    #endregion

    public bool IsBossWave()
    {
        return mType == WaveType.Boss;
    }

    /// <summary>
    /// Spawns the enemies and, for the boss wave, starts the boss time. Saved data (what Serialize
    /// returned) brings back the living enemies with the HP they had.
    /// </summary>
    public void Start(object savedWaveData)
    {
        var saved = savedWaveData as Dictionary<string, object>;
        if (saved != null)
            mType = (WaveType)(int)saved["Type"];
        mState = WaveState.InProgress;

        var manager = Singleton<EnemyManager>.Instance;
        int count = mType == WaveType.Normal ? manager.EnemiesInWave : 1;
        double enemyHP = BaseEnemyHP * Math.Pow(HPGrowth, mStage.Level - 1);
        double goldPerHP = GoldPerHP * GoldMultiplier;
        mStageReward = manager.EnemiesInWave * enemyHP * goldPerHP;

        double hp, reward;
        switch (mType)
        {
            case WaveType.Boss:
                hp = BossHPFactor * enemyHP * (1 - StatManager.GetStat(BonusCategory.ArtifacBossHealth));
                reward = BossHPFactor * enemyHP * goldPerHP * (1 + StatManager.GetStat(BonusCategory.ArtifactBossGold));
                break;
            case WaveType.GoldChest:
                // The golden cart has one enemy's HP and carries the coins of a whole wave.
                hp = enemyHP;
                reward = mStageReward * (1 + StatManager.GetStat(BonusCategory.GoldenCartMultyplier) + StatManager.GetStat(BonusCategory.ArtifactGoldenCartMultyplier));
                break;
            default:
                hp = enemyHP;
                reward = enemyHP * goldPerHP * (1 + StatManager.GetStat(BonusCategory.ArtifactNormalWaveGold));
                break;
        }
        mWaveHP = hp * count;

        var hps = saved == null ? null : saved["HPs"] as List<object>;
        if (hps != null && hps.Count > 0)
        {
            var indexes = saved["Indexes"] as List<object>;
            for (int i = 0; i < hps.Count; i++)
            {
                // A pool index that no longer exists gives a random enemy of the type.
                var enemy = manager.PickEnemy(mType.GetEnemyType(), (int)indexes[i]) ?? manager.PickEnemy(mType.GetEnemyType(), -1);
                Spawn(enemy, hp, reward, Number.Deserialize((string)hps[i]));
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
                Spawn(manager.PickEnemy(mType.GetEnemyType(), -1), hp, reward, hp);
        }

        if (IsBossWave())
        {
            mRemainingTime = manager.FinalBossTime;
            mBossCountdown = BossCountdown();
            manager.StartCoroutine(mBossCountdown);
            Singleton<GameManager>.Instance.KillHeroByChance(mEnemies[0].Multiplier);
        }
    }

    /// <summary>
    /// The living enemies with their pool index and HP, for Start to bring back.
    /// </summary>
    public object Serialize()
    {
        var indexes = new List<object>();
        var hps = new List<object>();
        foreach (var enemy in mEnemies)
        {
            indexes.Add(enemy.IndexInPool);
            hps.Add(Number.Serialize(enemy.HP));
        }

        var data = new Dictionary<string, object>();
        data["Type"] = (int)mType;
        data["Indexes"] = indexes;
        data["HPs"] = hps;
        return data;
    }

    /// <summary>
    /// Leaving the boss fight fails the boss kill, as cancelled. Any other wave only stops, for the
    /// caller to start the next one.
    /// </summary>
    public void Cancel()
    {
        if (IsBossWave())
            FailBossKill(true);
        else
            Stop(WaveState.Cancelled);
    }

    #region Privates
    private void Spawn(Enemy enemy, double totalHP, double reward, double hp)
    {
        mEnemies.Add(enemy);
        enemy.OnKilled += EnemyKilled;
        var position = Singleton<EnemyManager>.Instance.GetRandomSpawnPosition(mType.GetEnemyType());
        // Run by the manager, as the pooled enemy is inactive and may still be finishing its last death.
        Singleton<EnemyManager>.Instance.StartCoroutine(enemy.WakeUp(totalHP, reward, hp, position));
    }

    private void EnemyKilled(Enemy enemy)
    {
        mEnemies.Remove(enemy);
        if (mEnemies.Count > 0 || mState != WaveState.InProgress)
            return;

        Stop(WaveState.AllKilled);
        AchievementManager.RecordProgress(AchievementType.DestroyedWaves, 1);
        Statistic.Increase(StatisticType.TotalWaveKill, 1);
        if (mType == WaveType.GoldChest)
        {
            AchievementManager.RecordProgress(AchievementType.GetChestCount, 1);
            Statistic.Increase(StatisticType.TotalGoldenCart, 1);
        }
        mStage.WaveFinished();
    }

    private IEnumerator BossCountdown()
    {
        while (mRemainingTime > 0)
        {
            yield return null;
            mRemainingTime = Mathf.Max(mRemainingTime - Time.deltaTime, 0);
        }

        mBossCountdown = null;
        FailBossKill(false);
    }

    private void FailBossKill(bool cancelled)
    {
        Stop(cancelled ? WaveState.Cancelled : WaveState.BossKillFailed);
        mStage.ProcessBossKillFailed();
        Singleton<GameManager>.Instance.ProcessBossKillFailed(cancelled);
    }

    /// <summary>
    /// Ends the wave; enemies still standing leave the field at once, with the attacks flying at them.
    /// </summary>
    private void Stop(WaveState state)
    {
        mState = state;
        if (mBossCountdown != null)
        {
            Singleton<EnemyManager>.Instance.StopCoroutine(mBossCountdown);
            mBossCountdown = null;
        }

        foreach (var enemy in mEnemies.ToArray())
            enemy.Eliminate();
        mEnemies.Clear();
    }
    #endregion
}
