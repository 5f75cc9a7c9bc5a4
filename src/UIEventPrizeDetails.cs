/*
 * Shows one prize's details and lets the player request it after a confirmation dialog. The
 * request goes through EventManager.RequestPrize; on success the window closes and the prize
 * button that opened it is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventPrizeDetails : UIWindow
{
  public Image EventIcon;
  public Image PrizeIcon;
  public Text Score;
  public Text Description;
  public Text Remaining;
  public GameObject DisableButton;
  public Image BackgroundHalo;
  public GameObject RequestButton;

  EventPrizeData mPrize;
  UIEventPrize mPrizeButton;

  public void OpenForPrize (EventPrizeData prize, UIEventPrize prizeButton)
  {
    mPrizeButton = prizeButton;

    mPrize = prize;
    if ( prize == null )
      return;
    OpenWindow ();

    EventIcon.sprite = EventManager.Data.EventIcon;
    PrizeIcon.sprite = prize.Icon;
    Score.text = prize.Score.ToString ();
    Description.text = prize.Description;
    Remaining.text = prize.RemainingText;
    DisableButton.SetActive (true);
    // The request button shows only while stock remains and no prize was requested; DisableButton
    // starts active and is hidden only once fetched scores reach the prize's score.
    RequestButton.SetActive ((prize.Remaining > 0 && EventManager.Data.RequestedPrizedID == 0));
    // if registered, check whether the player's score is enough for this prize
    if ( EventManager.IsEventAvailable && EventManager.IsPlayerRegistered )
      EventManager.RetrievePlayerScores (false,
        scores => DisableButton.SetActive (EventManager.Data.CachedScore < prize.Score));
  }

  public void Click ()
  {
    string message = "آيا از انتخاب خود مطمن هستيد ؟\n";
    message += "شما تنها يک فرصت براي انتخاب جايزه داريد.";
    Dialog.Show (DialogType.Question, message,
      () => EventManager.RequestPrize (mPrize.ID, () =>
      {
        CloseWindow ();

        mPrizeButton.gameObject.SetActive (false);
        // Turning the button off and on reruns its OnEnable, which shows the requested stamp.
        mPrizeButton.gameObject.SetActive (true);
      }));
  }
}
