using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds the player avatars and which are unlocked. Default avatars are free; the others unlock
/// when their condition is met or as gifts. Unlocks are saved through the data store.
/// </summary>
public class AvatarManager : Singleton<AvatarManager>, IDataClient
{
    public List<PlayerAvatar> Avatars;

    private List<int> mSavedUnlockedIDs = new List<int>();

    /// <summary>
    /// Unlocks every still-locked avatar whose condition is the given one.
    /// </summary>
    public void UnlockAvatarWithType(AvatarClaimConditionsType type)
    {
        foreach (var avatar in Avatars.Where(ava => ava.ConditionType == type && ava.Islocked()).ToList())
            UnLockNewAvatar(avatar);
    }

    /// <summary>
    /// A random gift avatar still locked, or null when all are unlocked.
    /// </summary>
    public PlayerAvatar RandomGift()
    {
        return Avatars.Where(ava => ava.ConditionType == AvatarClaimConditionsType.Gift && ava.Islocked()).ToList().PickOne(null);
    }

    public void UnLockNewAvatar(PlayerAvatar avatar)
    {
        if (avatar == null || !avatar.Islocked())
            return;

        avatar.Unlock();
        Singleton<GameManager>.Instance.ProcessAvatarUnlock(avatar);
    }

    #region IDataClient Implementation

    void IDataClient.LoadDefaults()
    {
        mSavedUnlockedIDs.Clear();
    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data)
    {
        mSavedUnlockedIDs = (data["Unlocked"] as List<object>).Select(id => (int)id).ToList();
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        data["Unlocked"] = Avatars.Where(ava => !ava.Islocked()).Select(ava => (object)ava.ID).ToList();
    }

    /// <summary>
    /// Unlocks the default and the saved avatars without raising the unlock event, so loading
    /// marks nothing as new.
    /// </summary>
    void IDataClient.Startup()
    {
        foreach (var avatar in Avatars)
            if (avatar.ConditionType == AvatarClaimConditionsType.Default || mSavedUnlockedIDs.Contains(avatar.ID))
                avatar.Unlock();
    }

    #endregion
}
