/*
 * Fills the registration window from the event manager each time it is enabled. Before the start a
 * countdown updates every second; after the start the countdown's parent is hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIEventRegistrationForm : UIWindow
{
  public Text Title;
  public Image Icon;
  public Text Description;
  public GameObject BackButton;
  public Text RemainingTime;
  public GameObject RegistrationAvailableParticles;

  void OnEnable ()
  {
    Title.text = EventManager.Data.Title;
    Icon.sprite = EventManager.Data.EventIcon;
    Description.text = EventManager.Data.Description;
    // Registration is offered only while the event runs and the player is unregistered; otherwise
    // the back button shows.
    var is_available = EventManager.IsEventInProgress && !EventManager.IsPlayerRegistered;
    BackButton.SetActive (!is_available);
    RegistrationAvailableParticles.SetActive (is_available);

    // if the event has already begun
    if (DateTime.UtcNow > EventManager.Data.EventStart)
      RemainingTime.transform.parent.gameObject.SetActive(false);

    else InvokeRepeating ( "UpdateRemainingTime", 0, 1 );
  }

  void UpdateRemainingTime ()
  {
    RemainingTime.text = MathHelper.GetTimeString ((float) ( EventManager.Data.EventStart
      - System.DateTime.UtcNow ).TotalSeconds);
  }

  void OnDisable ()
  {
    // Stops the countdown so re-enabling does not stack repeats.
    CancelInvoke ( "UpdateRemainingTime" );
  }
}
