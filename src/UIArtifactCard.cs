/*
 * Shows one owned artifact in the artifact list. SetData stores the artifact, sets its name, icon
 * and rarity frames, and then calls Refresh. Refresh shows the level and relic cost, and switches
 * between the upgrade layout and the max layout. Refresh reads the artifact stored by SetData
 * rather than its argument, so SetData must run first. Upgrade pays and asks ArtifactManager to
 * upgrade, and the redraw comes from the window's upgrade event handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIArtifactCard : MonoBehaviour {

    #region Public Fields
    public Text NameText;
    public Text UpgradeCostText;
    public Button UpgardeButton;
    public Image ArtifactImage;
    public Text LevelText;
    public GameObject DisableObject;
    public GameObject UpgradeLayout;
    public GameObject MaxLayout;
    public GameObject RareFrame;
    public GameObject EpicFrame;
    public GameObject RareLevel;
    public GameObject EpicLevel;
    public Artifact Artifact
    {
        get
        {
            return mArtifact;
        }
    }
    #endregion

    #region Private fields

    private Artifact mArtifact;

    #endregion

    #region Public Functions

    public void Refresh(Artifact artifact)
    {
        // An artifact counts as maxed once its level reaches Maxlevel; the disable overlay, the
        // button and both layouts all depend on this flag.
        bool isMax = mArtifact.Level >= mArtifact.Maxlevel;

        LevelText.text = mArtifact.Level.ToString();

        Currency cost = ArtifactManager.GetUpgradeCost(mArtifact, mArtifact.Level);
        UpgradeCostText.text = cost.Relics.ToString();

        DisableObject.SetActive(!Player.Relics.Covers(cost) || isMax);
        UpgardeButton.interactable = Player.Relics.Covers(cost) && !isMax;

        MaxLayout.SetActive(isMax);
        UpgradeLayout.SetActive(!isMax);
    }

    public void SetData(Artifact artifact)
    {
        mArtifact = artifact;

        NameText.text = mArtifact.NameFa;
        ArtifactImage.sprite = mArtifact.Icone;
        // Both AvailableRare and PurchesedRare get the rare frame and the rare level badge.
        RareFrame.SetActive((mArtifact.Type == ArtifactType.AvailableRare || mArtifact.Type == ArtifactType.PurchesedRare));
        RareLevel.SetActive((mArtifact.Type == ArtifactType.AvailableRare || mArtifact.Type == ArtifactType.PurchesedRare));
        EpicFrame.SetActive(mArtifact.Type == ArtifactType.Epic);
        EpicLevel.SetActive((mArtifact.Type == ArtifactType.Epic));
        Refresh(mArtifact);
    }

    public void Upgrade()
    {
        // Uses the cost at the current level, the same value Refresh displays.
        Player.Pay(ArtifactManager.GetUpgradeCost(mArtifact, mArtifact.Level));
        ArtifactManager.UpgradeArtifact(mArtifact, false);
    }

    public void ShowInfo()
    {
        Singleton<UIManager>.Instance.ArtifactInfo.ShowInfo(mArtifact);
    }

    #endregion
}
