/*
 * Fills a detail window for one artifact. ShowInfo opens the window and shows the name with its
 * type, the level, the max level and the description. It also shows the total and per-level
 * all-damage and unique bonuses, the relics a salvage returns, and the gem cost of salvaging.
 * Salvage asks for confirmation first. Only if the player confirms and the gem payment succeeds
 * does it salvage the artifact and close the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIArtifactInfo : UIWindow {

    #region Public Fields

    public Image Icone;
    public Text NameText;
    public Text LevelText;
    public Text MaxLevel;
    public Text TotalAllDamage;
    public Text TotalUniqueSatte;
    public Text NextUniqueSatte;
    public Text NextAllDamage;
    public Text Description;
    public Text GemCost;
    public Text RelicGift;

    #endregion

    #region Private Fields

    /// <summary>
    /// Kept so Salvage acts on the artifact last passed to ShowInfo.
    /// </summary>
    Artifact mArtifact;

    #endregion

    #region Public Functions

    public void ShowInfo(Artifact artifact)
    {
        OpenWindow();

        mArtifact = artifact;

        Icone.sprite = artifact.Icone;

        NameText.text = artifact.NameFa + " (" + artifact.Type.TypeDescription() + ")";

        LevelText.text = artifact.Level.ToString();

        // Max levels of 1000 or more display as the infinity sign; for example, 1000 shows ∞ and
        // 50 shows 50.
        MaxLevel.text = artifact.Maxlevel < 1000 ? artifact.Maxlevel.ToString() : "∞";

        Description.text = artifact.Description;

        string allDamageDescription = BonusCategory.ArtifactAllDamage.Description();

        string uniqueStatDescription = artifact.UniqueStat.Category.Description();

        TotalAllDamage.text = artifact.TotalAllDamage().ToString() + " %" + allDamageDescription;

        NextAllDamage.text = artifact.AllDamageUpgradePerecnt.ToString() + " %" + allDamageDescription;

        // The two memory categories show a plain amount after the description, while every other
        // category is formatted as a percentage.
        if (artifact.UniqueStat.Category == BonusCategory.ArtifactStageMemory || artifact.UniqueStat.Category == BonusCategory.ArtifactArashLevelMemory)
        {
            TotalUniqueSatte.text = uniqueStatDescription + " " + artifact.TotalUniqueStat().ToString();
            NextUniqueSatte.text = uniqueStatDescription + " " + artifact.UniqueStat.Amount.ToString();
        }
        else
        {
            TotalUniqueSatte.text = artifact.TotalUniqueStat().ToString() + " %" + uniqueStatDescription;
            NextUniqueSatte.text = artifact.UniqueStat.Amount.ToString() + " %" + uniqueStatDescription;
        }

        // The relic amount a salvage would return is inserted into the message.
        RelicGift.text = string.Format("{0} میراث از  این عتیقه بدست می آورید", ArtifactManager.RelicForSalvage(mArtifact).Relics);

        GemCost.text = ArtifactManager.GetSalvageGemCost(mArtifact).Gems.ToString();
    }

    public void Salvage()
    {
        // The payment and salvage run inside the dialog's confirm callback. A failed payment
        // leaves the window open.
        Dialog.Show(DialogType.Question, "آيا مطمئن هستيد ميخواهيد عتيقه را تخريب کنيد", () =>
        {
            if (Player.Pay(ArtifactManager.GetSalvageGemCost(mArtifact)))
            {
                ArtifactManager.Salvage(mArtifact);
                CloseWindow();
            }

        }, true);
    }
    #endregion
}
