/*
 * Shows the event icon, title and cached score, read once when the finished-event window first
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventFinishedForm : UIWindow
{
  public Image EventLogo, EventIcon;
  public Text EventTitle, EventScore;

  void Start ()
  {
    EventLogo.sprite = EventManager.Data.EventIcon;
    EventIcon.sprite = EventManager.Data.EventIcon;
    EventTitle.text = EventManager.Data.Title;
    EventScore.text = EventManager.Data.CachedScore.ToString ();
  }
}
