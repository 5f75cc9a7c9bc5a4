/*
 * Shows one prize in the gift hall and opens the prize details window when clicked;
 * AssignProperties fills the visuals and keeps the prize for the requested stamp.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventPrize : MonoBehaviour
{
  public Image EventIcon;
  public Image PrizeIcon;
  public Text Score;
  public Text Description;
  public Text Remaining;
  public Image BackgroundHalo;
  public GameObject RequestedStamp;

  private EventPrizeData mData;

  public void AssignProperties (EventPrizeData data)
  {
    mData = data;
    EventIcon.sprite = EventManager.Data.EventIcon;
    PrizeIcon.sprite = data.Icon;
    Score.text = data.Score.ToString ();
    BackgroundHalo.color = data.HaloColor;
    data.InstantiateParticle (gameObject);

    GetComponent<Button> ().onClick.AddListener (Clicked);

    // OnEnable already ran at instantiation with no data, so it runs again here to set the stamp.
    OnEnable ();

    if ( Description != null )
      Description.text = data.Description;
    if ( Remaining != null )
      Remaining.text = data.RemainingText;
  }

  void OnEnable ()
  {
    if ( mData != null )
      RequestedStamp.SetActive (mData.ID == EventManager.Data.RequestedPrizedID);
  }

  void Clicked ()
  {
    EventManager.Data.PrizeDetailWindow.OpenForPrize (mData, this);
  }
}
