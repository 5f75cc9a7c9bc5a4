/*
 * Describes avatars. PlayerAvatar is a serializable record of name, ID, sprite and unlock
 * condition that starts locked, and the extension method maps each unlock condition to a fixed
 * display text.
 */
using UnityEngine;

public static class AvatarExplainExtensions
{
    public static string Description(this AvatarClaimConditionsType self)
    {
        // Throws KeyNotFoundException for a condition that has no entry in the table.
        return Translations[self];
    }

    /// <summary>
    /// Display text keyed by unlock condition; a new condition value needs an entry here before
    /// Description is called on it.
    /// </summary>
    static System.Collections.Generic.Dictionary<AvatarClaimConditionsType, string> Translations =
        new System.Collections.Generic.Dictionary<AvatarClaimConditionsType, string>(){
            {AvatarClaimConditionsType.Default, "مجانی"},
            {AvatarClaimConditionsType.Gift, "جایزه"},
            {AvatarClaimConditionsType.FourPrestige, "4 بار رستگاری" },
            {AvatarClaimConditionsType.StageReach150, "مرحله 150" },
            {AvatarClaimConditionsType.StageReach400, "مرحله 400" },
            {AvatarClaimConditionsType.GoldMedal, "نفر اول مسابقه" },
            {AvatarClaimConditionsType.SilverMedal, "نفر دوم مسابقه" },
            {AvatarClaimConditionsType.BronzeMedal, "نفر سوم مسابقه" },
            {AvatarClaimConditionsType.FiveNormalArtifact, "5 عتیقه" },
            {AvatarClaimConditionsType.EpicArtifact, "عتیقه نایاب" },
            {AvatarClaimConditionsType.PurchedRareOrEpicBuy, "خرید از دروازه خاص" },
            {AvatarClaimConditionsType.RamadanEvent, "شرکت در رویداد رمضان" },
        };
}

[System.Serializable]
public class PlayerAvatar
{
    public string Name;
    public int ID;
    public Sprite Image;
    public AvatarClaimConditionsType ConditionType;
    /// <summary>
    /// Private and not marked SerializeField, so Unity does not serialize it; every avatar starts
    /// locked until Unlock is called at runtime.
    /// </summary>
    bool mLock = true;

    public bool Islocked()
    {
        return mLock;
    }

    public void Unlock()
    {
        mLock = false;
    }
}
