/*
 * Plays the new-artifact reveal when ArtifactManager reports an acquisition outside loading,
 * tinting the name, halo, flash and outline by rarity and writing the stat lines. Close returns
 * the animator to idle and unlocks avatars based on the artifact shown: a purchased rare or epic
 * artifact, an epic one, or reaching five available artifacts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewArtifact : MonoBehaviour {

    public Text Name;
    public Text AllStat;
    public Text UnicStat;
    public Image Icone;

    public Animator Animator;

    public Color ComonColor;
    public Color RareColor;
    public Color EpicColor;

    public Image Halo;
    public Image Flash;
    public Outline OutLine;

    private Artifact mArtifact;

    private void Start() {
        Singleton<ArtifactManager>.Instance.OnArtifactAcquired += NewArtifact;
    }

    /// <summary>
    /// Acquisitions reported while loading are ignored, so restored artifacts get no reveal. Common
    /// and Epic have their own colours; every other type, purchased rare included, uses RareColor.
    /// </summary>
    public void NewArtifact(Artifact artifact, bool isLoading) {
        if(isLoading) {
            return;
        }
        mArtifact = artifact;
        Singleton<SoundManager>.Instance.PlayNewArtifact();
        if(artifact.Type == ArtifactType.Common) {
            var color = ComonColor;
            OutLine.effectColor = color;
            Flash.color = Halo.color = Name.color = color;
        } else if(artifact.Type == ArtifactType.Epic) {
            var color = EpicColor;
            OutLine.effectColor = color;
            Flash.color = Halo.color = Name.color = color;
        } else {
            var color = RareColor;
            OutLine.effectColor = color;
            Flash.color = Halo.color = Name.color = color;
        }

        Name.text = artifact.NameFa + " (" + artifact.Type.TypeDescription() + ")";
        AllStat.text = artifact.AllDamageBasePerecnt + " %" + BonusCategory.ArtifactAllDamage.Description();
        // Stage-memory and Arash-level-memory bonuses show the description and then the plain
        // amount; other bonuses show the amount as a percent before the description.
        UnicStat.text = artifact.UniqueStat.Category == BonusCategory.ArtifactStageMemory || artifact.UniqueStat.Category == BonusCategory.ArtifactArashLevelMemory
            ? artifact.UniqueStat.Category.Description() + " " + artifact.UniqueStat.Amount
            : artifact.UniqueStat.Amount + " %" + artifact.UniqueStat.Category.Description();
        Icone.sprite = artifact.Icone;
        Animator.SetTrigger("New");
    }

    /// <summary>
    /// Depends on mArtifact set by NewArtifact. The five-artifact unlock is checked only for
    /// artifacts that are neither purchased rare nor epic.
    /// </summary>
    public void Close() {
        Animator.SetTrigger("Idle");

        if (mArtifact.Type == ArtifactType.PurchesedRare || mArtifact.Type == ArtifactType.Epic) {
            Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.PurchedRareOrEpicBuy);
            Singleton<GameManager>.Instance.ProcessHeaderAlert("شانس بدست آوردن عتیقه نایاب 10% افزایش یافت", Color.white);

            if (mArtifact.Type == ArtifactType.Epic)
                Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.EpicArtifact);

        } else if (ArtifactManager.AvailableArtifacts.Count >= 5)
            Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.FiveNormalArtifact);

    }
}
