/*
 * Singleton owning the artifacts the player holds. It draws random new ones, priced in relics, and
 * routes rare or epic purchases through the store. Each add, upgrade or salvage is mirrored into
 * StatManager, and listeners are notified through events. Saved names and levels are buffered in
 * LoadData and replayed in Startup through the same add and upgrade path used in play.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class ArtifactManager : Singleton<ArtifactManager>, IDataClient, IStorePurchaseAction
{
    public delegate void ArtifactAcquiredCallback(Artifact artifact, bool isLoading);
    public delegate void ArtifactUpgradedCallback(Artifact artifact, bool isLoading);
    public delegate void ArtifacSalvageCallback(Artifact artifact);

    public event ArtifactAcquiredCallback OnArtifactAcquired;
    public event ArtifactUpgradedCallback OnArtifactUpgraded;
    public event ArtifacSalvageCallback OnArtifactSalvaged;
    private List<Artifact> mAvailableArtifacts = new List<Artifact>();
    private List<string> mSavedArtifactNames = new List<string>();
    private List<int> mSavedArtifactLevels = new List<int>();
    public int BaseRareCost;
    public int SpecialCap;
    public int NormalCap;
    /// <summary>
    /// The static price table is copied from the serialized instance field in Start.
    /// NextRareArtifactCost depends on this having run.
    /// </summary>
    public static int[] rareArtifactsPrices;
    public int[] _rareArtifactsPrices;
    public Artifact[] Artifacts;

    private void Start()
    {
        // Registers store product ids Rare_1 through Rare_SpecialCap, all handled by this object's
        // Give.
        for (int i = 1; i <= SpecialCap; i++)
        {
            UIPurchaseAction.Register("Rare_" + i, this);
        }

        rareArtifactsPrices = _rareArtifactsPrices;
    }
    public static List<Artifact> AvailableArtifacts
    {
        get { return Singleton<ArtifactManager>.Instance.mAvailableArtifacts; }
    }

    /// <summary>
    /// A new artifact always starts at level 1, with its base all-damage percent and one unit of
    /// its unique stat registered. The achievement is raised only when the count exceeds the
    /// recorded progress. The attack refresh is skipped during load.
    /// </summary>
    void AddArtifact(Artifact artifact, bool isLoading)
    {
        artifact.Level = 1;
        mAvailableArtifacts.Add(artifact);

        StatManager.AddStat(artifact, BonusCategory.ArtifactAllDamage, artifact.AllDamageBasePerecnt);
        StatManager.AddStat(artifact, artifact.UniqueStat.Category, artifact.UniqueStat.Amount);
        if (mAvailableArtifacts.Count > AchievementManager.GetProgress(AchievementType.ArtifactCount))
            AchievementManager.SetProgress(AchievementType.ArtifactCount, mAvailableArtifacts.Count);
        if (!isLoading) Singleton<GameManager>.Instance.UpdateAttackParameters();
        if (OnArtifactAcquired != null) OnArtifactAcquired(artifact, isLoading);
    }

    public static List<Artifact> GetAvailableArtifactsOfType(ArtifactType type)
    {
        return AvailableArtifacts.Where(artifact => artifact.Type == type).ToList();
    }

    public static bool NewArtifact()
    {
        // Candidates are unowned artifacts of the Common or AvailableRare kind. Purchased rares
        // and epics come only through the store.
        Artifact nextArtifact = Singleton<ArtifactManager>.Instance.Artifacts
        .Where(artifact => !Singleton<ArtifactManager>.Instance.mAvailableArtifacts.Contains(artifact) && artifact.Type != ArtifactType.PurchesedRare && artifact.Type != ArtifactType.Epic).ToList().PickOne(null);

        if (nextArtifact == null)
        {
            return false;
        }
        
        // The price depends on how many normal artifacts are already owned. For example, owning 2
        // costs 3 * 1.35^3, about 7.38, which rounds to 7 relics. If payment fails, nothing is
        // added.
        if (!Player.Pay(NewArtifactCost(GetAvailableArtifactsOfType(ArtifactType.Common).Count + GetAvailableArtifactsOfType(ArtifactType.AvailableRare).Count)))
        {
            return false;
        }
        Singleton<ArtifactManager>.Instance.AddArtifact(nextArtifact, false);
        return true;
    }

    public static bool RareRestricton()
    {
        return SpecialArtifctsCount() >= Singleton<ArtifactManager>.Instance.SpecialCap;
    }

    public static void  NewRareArtifact()
    {
        // A purchase starts only while some special artifact remains unowned. The product id is
        // Rare_ plus the next special ordinal, and a completed purchase reaches PickRareOrEpic
        // through Give.
        var rareArtifactLeft = Singleton<ArtifactManager>.Instance.Artifacts
            .Count(artifact => !Singleton<ArtifactManager>.Instance.mAvailableArtifacts.Contains(artifact) && (artifact.Type == ArtifactType.Epic || artifact.Type == ArtifactType.PurchesedRare));

        if (rareArtifactLeft > 0)
        {
            var specialCount = SpecialArtifctsCount() + 1;
            UIPurchaseAction.Buy("Rare_" + specialCount);
        }
    }

    public static int NormalArtifactCount()
    {
        return GetAvailableArtifactsOfType(ArtifactType.AvailableRare).Count + GetAvailableArtifactsOfType(ArtifactType.Common).Count;
    }

    public static int SpecialArtifctsCount()
    {
        return GetAvailableArtifactsOfType(ArtifactType.PurchesedRare).Count + GetAvailableArtifactsOfType(ArtifactType.Epic).Count;
    }

    public int GetEpicChance()
    {
        return SpecialArtifctsCount() * 10;
    }

    public void PickRareOrEpic()
    {
        Singleton<UIManager>.Instance.NewArtifactExplain.CloseWindow();
        var type = ArtifactType.PurchesedRare;
        // Once every epic is owned, the type stays PurchesedRare without a roll.
        if (GetAvailableArtifactsOfType(ArtifactType.Epic).Count != Artifacts.Count(artifact => artifact.Type == ArtifactType.Epic))
        {
            var rand = UnityEngine.Random.Range(0, 100);
            // Range(0,100) gives 0..99 and the test is inclusive, so with no specials owned there
            // is still a 1% epic chance; each special adds 10 points. With every purchased rare
            // owned, an epic is the only choice left.
            type = rand <= GetEpicChance() || GetAvailableArtifactsOfType(ArtifactType.PurchesedRare).Count == Artifacts.Count(artifact => artifact.Type == ArtifactType.PurchesedRare) ? ArtifactType.Epic : ArtifactType.PurchesedRare;
        }
        // The draw is taken from the unowned artifacts of the chosen type.
        var nextArtifact = Singleton<ArtifactManager>.Instance.Artifacts
        .Where(artifact => !Singleton<ArtifactManager>.Instance.mAvailableArtifacts.Contains(artifact) && artifact.Type == type).ToList().PickOne();
        Singleton<ArtifactManager>.Instance.AddArtifact(nextArtifact, false);
    }

    void IStorePurchaseAction.Give()
    {
        this.PickRareOrEpic();
    }

    public static void Salvage(Artifact artifact)
    {
        // The refund is computed before removal, so RelicForSalvage still counts this artifact
        // among the owned ones.
        var salvageCurrency = RelicForSalvage(artifact);
        Player.AddRelic(salvageCurrency);
        Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.Relic, salvageCurrency.Relics);
        Singleton<ArtifactManager>.Instance.mAvailableArtifacts.Remove(artifact);
        StatManager.Remove(artifact);
        // Level is reset to 0 after its stats are removed from StatManager.
        artifact.Level = 0;
        Singleton<GameManager>.Instance.UpdateAttackParameters();
        if (Singleton<ArtifactManager>.Instance.OnArtifactSalvaged != null) Singleton<ArtifactManager>.Instance.OnArtifactSalvaged(artifact);
    }

    public static int NextRareArtifactCost()
    {
        print(SpecialArtifctsCount());
        // Indexed by the current special count, so the serialized price table needs at least one
        // entry more than the owned specials.
        return rareArtifactsPrices[SpecialArtifctsCount()];
    }

    public static Currency RelicForSalvage(Artifact artifact)
    {
        var sum = Currency.RelicSack(0);
        var purchasedRareCount = GetAvailableArtifactsOfType(ArtifactType.PurchesedRare).Count;
        var epicCount = GetAvailableArtifactsOfType(ArtifactType.Epic).Count;
        var commonCount = GetAvailableArtifactsOfType(ArtifactType.Common).Count;
        var availableRareCount = GetAvailableArtifactsOfType(ArtifactType.AvailableRare).Count;
      
        // For a normal artifact, the owned count includes the artifact itself, so count - 1
        // reproduces the price NewArtifact charged when the owned count was that value.
        if (artifact.Type == ArtifactType.AvailableRare || artifact.Type == ArtifactType.Common)
        {
            sum.Add(
                NewArtifactCost(commonCount + availableRareCount - 1));

        }
        else if (artifact.Type == ArtifactType.PurchesedRare || artifact.Type == ArtifactType.Epic)
        {
            int specialCount = purchasedRareCount + epicCount;
            // Cubic refund on the number of owned specials, rounded half up. One special gives
            // 328.33 - 1730 + 3011.67 - 1580 = 30, and two give 150.
            double specialCost = (985d * Math.Pow(specialCount, 3) / 3) - (1730d * Math.Pow(specialCount, 2)) + (9035f * specialCount / 3) - 1580;
            sum.Add(
                (int)(specialCost + 0.5));

        }
        else
        {
            throw new Exception("[ArtifactManager] New type of artifacts not handled: " + artifact.Type);
        }
        // Adds back the upgrade cost of each level below the current one. For example, level 3
        // adds GetUpgradeCost for levels 1 and 2.
        for (int i = 1; i < artifact.Level; i++)
            sum.Add(GetUpgradeCost(artifact, i));
        return sum;
    }

    public static Currency GetSalvageGemCost(Artifact artifact)
    {
        int relicAmount = RelicForSalvage(artifact).Relics;
        // The gem price grows with the log of the refund. For example, 100 relics gives 5*2 + 35 =
        // 45 gems.
        return Currency.GemSack(Mathf.RoundToInt(5f * Mathf.Log10(relicAmount) + 35));
    }

    public static void UpgradeArtifact(Artifact artifact, bool isloading)
    {
        // Each level adds the upgrade percent and another unit of the unique stat, which keeps
        // StatManager in line with TotalUniqueStat = Amount * Level. Unlike AddArtifact, the
        // attack refresh runs even while loading.
        artifact.Level++;
        StatManager.AddStat(artifact, BonusCategory.ArtifactAllDamage, artifact.AllDamageUpgradePerecnt);
        StatManager.AddStat(artifact, artifact.UniqueStat.Category, artifact.UniqueStat.Amount);
        Singleton<GameManager>.Instance.UpdateAttackParameters();
        if (Singleton<ArtifactManager>.Instance.OnArtifactUpgraded != null)
            Singleton<ArtifactManager>.Instance.OnArtifactUpgraded(artifact, isloading);
    }

    public static Currency NewArtifactCost(int count)
    {
        // For example, count 0 gives 1 * 1.35 = 1.35, which rounds to 1 relic.
        float baseCoefficient = count + 1;
        float power = Mathf.Pow(1.35f, count + 1);
        return Currency.RelicSack(Mathf.RoundToInt(baseCoefficient * power));
    }
    public static Currency GetUpgradeCost(Artifact artifact, int level)
    {
        float baseCoefficient = artifact.PriceCoefficient;
        // For example, coefficient 10, power 2 and level 1 give 10 * 2^2 = 40 relics.
        float power = Mathf.Pow(level + 1, artifact.PricePower);
        return Currency.RelicSack(Mathf.RoundToInt(baseCoefficient * power));
    }

    #region IDataClient Implementation
    void IDataClient.LoadDefaults()
    {
    }

    void IDataClient.LoadData(Version serializationVersion, System.Collections.Generic.Dictionary<string, object> data)
    {
        // Names and levels are parallel lists, and each level must be a boxed int for the cast.
        // They are only buffered here, because the artifacts are rebuilt in Startup.
        var savedNames = data["Names"] as List<object>;
        var savedLvls = data["Levels"] as List<object>;
        for (int i = 0; i < savedNames.Count; i++)
        {
            mSavedArtifactNames.Add((string)savedNames[i]);
            mSavedArtifactLevels.Add((int)savedLvls[i]);
        }
    }

    void IDataClient.SaveData(ref System.Collections.Generic.Dictionary<string, object> data)
    {
        var names = new List<object>();
        var lvls = new List<object>();
        for (int i = 0; i < mAvailableArtifacts.Count; i++)
        {
            // Artifacts are saved by NameEn, which Startup matches against the Artifacts array.
            names.Add(mAvailableArtifacts[i].NameEn);
            lvls.Add(mAvailableArtifacts[i].Level);
        }
        data["Names"] = names;
        data["Levels"] = lvls;
    }

    void IDataClient.Startup()
    {
        for (int i = 0; i < mSavedArtifactNames.Count; i++)
        {
            // Each saved artifact is re-added at level 1 and then upgraded saved level - 1 times,
            // so its stats are rebuilt through the normal path with isLoading set.
            var art = Artifacts.FirstOrDefault(a => a.NameEn == mSavedArtifactNames[i]);
            AddArtifact(art, true);
            for (int j = 1; j < mSavedArtifactLevels[i]; j++)
                UpgradeArtifact(art, true);
        }
    }
    #endregion
}
