using UnityEngine;

/// <summary>
/// Creats a Wave of a level and pass controll to it.
/// When a wave finishes tell the Stage manager to get next wave till the
/// boss wave show up and after boss killed le the GameMaster know to prepar for next stage
/// </summary>
public class Stage
{

    #region Provate containers
    /// <summary>
    /// Holds the encrypted level, which Level decrypts.
    /// </summary>
    private int mLevel;
    private Wave mCurrentWave;

    // While trying to kill the terget(boss) and if it faild, we allow player to cancel fighting
    // that will cause the stage to go to next and we need to let EnemyManager know so it will be able
    // to cancel bounus and reset things if neccessery
    private bool mBossKillFailed;
    #endregion
    public Stage(int level)
    {
        Level = level;
    }
    #region Properties
    public bool BossKillFailed { get { return mBossKillFailed; } }
    public int Level
    {
        get { return SecureInt.Decrypt(mLevel); }
        private set { mLevel = SecureInt.Encrypt(value); }
    }
    public Wave CurrentWave { get { return mCurrentWave; } }
    #endregion
    /// <summary>
    /// Call it when you want to start the game
    /// </summary>
    public void InitiateStage()
    {
        ProcessNewWave(1);
    }
    /// <summary>
    /// Force the level to be newLevel.
    /// Call on cheat dialer for test propses
    /// </summary>
    /// <param name="newLevel">New level</param>
    public void ForceLevelForTesting(int newLevel)
    {
        Level = newLevel;
    }

    /// <summary>
    /// Load the stage at the given wave with its saved data
    /// </summary>
    /// <param name="waveNumber">Wave number</param>
    public void LoadStage(int waveNumber, object savedWaveData)
    {
        // A saved wave at or past WaveCount means the boss fight had been abandoned. The flag is
        // restored and the stage resumes on the last regular wave.
        if (waveNumber >= EnemyManager.Instance.WaveCount)
        {
            mBossKillFailed = true;
            ProcessNewWave(EnemyManager.Instance.WaveCount);
        }
        else
        {
            ProcessNewWave(waveNumber, savedWaveData);
        }
    }
    /// <summary>
    /// Force Skip killing Wave 1 go to Boss wave
    /// </summary>
    public void JumpToBossFight()
    {
        mBossKillFailed = false;
        // Needs a current wave, so InitiateStage or LoadStage must have run first.
        mCurrentWave.Cancel();
        ProcessNewWave(EnemyManager.Instance.WaveCount);
    }

    public void ProcessNewWave(int waveNumber, object savedWaveData=null)
    {
        // After a failed boss fight, the boss wave is swapped for the one before it. With a
        // WaveCount of 5, the player repeats wave 4 until JumpToBossFight clears the flag.
        if (mBossKillFailed && waveNumber == EnemyManager.Instance.WaveCount)
            --waveNumber;

        var oldWave = mCurrentWave;
        mCurrentWave = new Wave(this, waveNumber);
        mCurrentWave.Start(savedWaveData);
        savedWaveData = null;
        // GameManager gets both the old wave, which is null for the first wave, and the new one.
        Singleton<GameManager>.Instance.ProcessNewWave(oldWave, mCurrentWave);
    }

    public void WaveFinished()
    {
        // Only the boss wave ends the stage. Any other wave is followed by the next wave number.
        if (mCurrentWave.IsBossWave())
        {
            Singleton<GameManager>.Instance.ProcessNewStage(this);
        }
        else
        {
            ProcessNewWave(mCurrentWave.Level + 1);

        }
    }

    public void ProcessBossKillFailed()
    {
        mBossKillFailed = true;
        ProcessNewWave(EnemyManager.Instance.WaveCount);
    }
}
