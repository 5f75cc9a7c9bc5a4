/*
 * One gem pack card in the in-app store. SetData fills the texts from an IAPContent and registers
 * the card with UIPurchaseAction under the pack's Title. Buy starts a purchase by that same Title.
 * Give, the IStorePurchaseAction callback, grants the gems, the event score and any gifted
 * avatars. SetData must run before Buy or Give, because both read mIapContent.
 */
using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;

public class UIIAPCard : MonoBehaviour, IStorePurchaseAction {

  public Text Title;
  public Text Cost;
  public Image Icone;
  public GameObject Shine;
  public Text ExtraText;
  public Text AvatarCount;
  public GameObject EventScore;
  public Text EventScoreText;

  private IAPContent mIapContent;

  public void SetData(IAPContent iapContent)
  {
    
    mIapContent = iapContent;


    Title.text = iapContent.GemAmount + " الماس";
    Cost.text = MathHelper.NumberSplit(iapContent.Cost) + " تومان";
    // The event score line appears only while the player is registered in the special event.
    EventScore.SetActive(SpecialEventManager.Instance.StateOfEvent == EventState.Registered);
    EventScoreText.text = string.Format("{0} امتياز رويداد", SpecialEventManager.GetScore(mIapContent.EvenScoreType));

    Icone.sprite = iapContent.Icone;
    Shine.SetActive(iapContent.Shiney);
    ExtraText.text = string.Format("{0}% اضافه", iapContent.ExtraPrecent);
    // Registration is keyed on Title, so two packs with the same Title share one key.
    UIPurchaseAction.Register(mIapContent.Title, this);
    AvatarCount.text = mIapContent.AavatarGift > 0 ? string.Format("به همراه {0} آواتار", iapContent.AavatarGift) : string.Empty;

  }
  public void Buy()
  {
    UIPurchaseAction.Buy(mIapContent.Title);
  }

  void IStorePurchaseAction.Give()
  {
    Currency gems = Currency.GemSack(mIapContent.GemAmount);
    UIManager.Instance.BigReward.ShowReward(RewardType.SuperGem, mIapContent.GemAmount);
    UIManager.ShowReward(RewardType.SuperGem, -1, gems.ToString());
    GameManager.Instance.IAPPurchesed(mIapContent.EvenScoreType);
    Player.AddGem(gems);

    if (mIapContent.AavatarGift > 0)
    {
      // Each gifted avatar is a separate RandomGift pick, unlocked in turn.
      for (int i = 0; i < mIapContent.AavatarGift; i++)
      {
        AvatarManager.Instance.UnLockNewAvatar(AvatarManager.Instance.RandomGift());
      }

    }

  }
}
