/*
 * Shows the artifact list panel. At Start it creates one card per available artifact and
 * subscribes to ArtifactManager's acquire, upgrade and salvage events and to GameManager's relic
 * changes. Acquiring adds a card and salvaging removes one, and every event ends in RefreshInfo.
 * RefreshInfo prices the next normal artifact and enables the normal and rare purchase controls
 * against the relic balance, the normal cap and the rare restriction. It also updates the counters
 * and the all-damage total, then refreshes every card. The content width grows or shrinks by 140
 * per card, so AddCard and RemoveCard must stay paired.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIArtifactWindow : MonoBehaviour{

    #region Serialize Field 

    public GameObject CardPrefab;

    public GameObject Content;

    public GameObject DisableIcone;

    public GameObject EnableIcone;

    public Text AllDamageText;

    public Button NewButton;

    public GameObject DisableObject;

    public Text CostForNewText;

    public Button NewRareBut;

    public GameObject DisableRareImage;

    public GameObject EnableRareImage;

    public Button RareInfoButton;

    public Text SpecialCount;

    public Text NormalCount;

    #endregion

    #region Private Fields 

    RectTransform mContent;

    /// <summary>
    /// Card objects in creation order; searched on removal and walked on every RefreshInfo.
    /// </summary>
    readonly List<GameObject> mCards = new List<GameObject>();

    #endregion

    #region Private Functions 

    void Start()
    {
         // Cached before the first AddCard, because AddCard resizes it.
         mContent = Content.GetComponent<RectTransform>();

        foreach (Artifact item in ArtifactManager.AvailableArtifacts)
            AddCard(item);
        
        RefreshInfo();

        Singleton<ArtifactManager>.Instance.OnArtifactAcquired += OnArtifactAcquired;
        Singleton<ArtifactManager>.Instance.OnArtifactUpgraded += OnArtifactUpgraded;
        Singleton<ArtifactManager>.Instance.OnArtifactSalvaged += OnArtifactSalvaged;

        Singleton<GameManager>.Instance.OnRelicChanged += OnCreditChanged;
    }

    void OnArtifactSalvaged(Artifact artifact)
    {
        RemoveCard(artifact);
        RefreshInfo();
    }

    void OnCreditChanged(Currency prevCredit, Currency newCredit)
    {
        RefreshInfo();
    }

    void OnArtifactUpgraded(Artifact artifact, bool isLoading = false)
    {
        RefreshInfo();
    }

    void OnArtifactAcquired(Artifact artifact, bool isloading = false)
    {
        AddCard(artifact);
        RefreshInfo();
    }
    #endregion

    #region Public Functions 
    public void RemoveCard(Artifact artifact)
    {
        // First throws InvalidOperationException if no card holds the artifact.
        GameObject card = mCards.First(c => c.GetComponent<UIArtifactCard>().Artifact == artifact);

        mCards.Remove(card);
        // Shrinks by the same 140 that AddCard added.
        mContent.sizeDelta -= new Vector2(140, 0);
        Destroy(card);
    }

    public void AddCard(Artifact artifact)
    {
        GameObject card = Instantiate(CardPrefab, Content.transform.position, Content.transform.rotation, Content.transform);

        card.GetComponent<UIArtifactCard>().SetData(artifact);

        mCards.Add(card);

        // Widens the scroll content per card; for example, five cards add 700 to its width.
        mContent.sizeDelta += new Vector2(140f, 0f);
    }

    public void NewRareArtifact()
    {
        // The rare button opens the explanation window on page 1 instead of buying directly.
        OpenNewInfo(1);
    }

    public void NewArtifact()
    {
        ArtifactManager.NewArtifact();
    }

    void RefreshInfo()
    {
        // The price depends on how many common and available-rare artifacts are owned. For
        // example, 3 common plus 1 available rare calls NewArtifactCost(4).
        Currency newArtifactCost = ArtifactManager.NewArtifactCost(ArtifactManager.GetAvailableArtifactsOfType(ArtifactType.Common).Count + ArtifactManager.GetAvailableArtifactsOfType(ArtifactType.AvailableRare).Count);

        NewRareBut.interactable = RareInfoButton.interactable = !ArtifactManager.RareRestricton();

        EnableRareImage.SetActive(!ArtifactManager.RareRestricton());

        DisableRareImage.SetActive(ArtifactManager.RareRestricton());

        // This line and the next three share one test: the normal purchase is blocked when relics
        // do not cover the cost or the normal count equals NormalCap exactly.
        DisableObject.SetActive(!Player.Relics.Covers(newArtifactCost) || ArtifactManager.NormalArtifactCount() == Singleton<ArtifactManager>.Instance.NormalCap);

        DisableIcone.SetActive(!Player.Relics.Covers(newArtifactCost) || ArtifactManager.NormalArtifactCount() == Singleton<ArtifactManager>.Instance.NormalCap);

        EnableIcone.SetActive(Player.Relics.Covers(newArtifactCost) && !(ArtifactManager.NormalArtifactCount() == Singleton<ArtifactManager>.Instance.NormalCap));

        NewButton.interactable = Player.Relics.Covers(newArtifactCost) && !(ArtifactManager.NormalArtifactCount() == Singleton<ArtifactManager>.Instance.NormalCap);

        CostForNewText.text = newArtifactCost.Relics.ToString();

        // The stat is a fraction turned into a rounded percent; for example, 0.257 displays as 26.
        AllDamageText.text = "افزایش قدت کلی %" + Mathf.RoundToInt(StatManager.GetStat(BonusCategory.ArtifactAllDamage) * 100).ToString();

        NormalCount.text = ArtifactManager.NormalArtifactCount().ToString();
        SpecialCount.text = ArtifactManager.SpecialArtifctsCount().ToString();

        // The counter turns red exactly at the normal cap, and the special counter turns red under
        // the rare restriction.
        NormalCount.color = ArtifactManager.NormalArtifactCount() == Singleton<ArtifactManager>.Instance.NormalCap ? Color.red : Color.white;
        SpecialCount.color = ArtifactManager.RareRestricton() ? Color.red : Color.white;

        for (int i = 0; i < mCards.Count; i++)
        {
            // Each card is refreshed so its affordability matches the new relic balance.
            mCards[i].GetComponent<UIArtifactCard>().Refresh(mCards[i].GetComponent<UIArtifactCard>().Artifact);
        }
    }

    public void OpenNewInfo(int index)
    {
        Singleton<UIManager>.Instance.NewArtifactExplain.OpenWindow(index);
    }
    #endregion
}
