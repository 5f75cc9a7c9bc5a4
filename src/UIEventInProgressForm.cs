using System;
using UnityEngine;
using UnityEngine.UI;

public class UIEventInProgressForm : UIWindow
{
  public Text Title;
  public GridLayoutGroup DataListingLayout;
  public Text Score, Remaining;
  public Image EventIcon;
  public GameObject EventScoreDetailsPrefab, NoScoreIndicator;

  void Start ()
  {
    Title.text = EventManager.Data.Title;

    EventIcon.sprite = EventManager.Data.EventIcon;

    InvokeRepeating ( "UpdateRemainingTime", 0, 1 );
  }

  /// <summary>
  /// Rebuilds the list on every open so it reflects the latest server scores.
  /// </summary>
  void OnEnable ()
  {
    var content = DataListingLayout.GetComponent<RectTransform> ();
    // No need to free resources, ( buttons and stuff ), so we just destroy it
    for ( int i = 0; i < content.childCount; i++ )
      Destroy (content.GetChild (i).gameObject);

    // The callback runs only on an OK reply; on failure the cleared list and old score remain.
    EventManager.RetrievePlayerScores (false, (EventScoreDetails[] scores) =>
      {
        // Create new control for each score
        foreach ( var score in scores )
        {
          // Create a new control
          var newScoreDetailsGraphic = GameObject.Instantiate (EventScoreDetailsPrefab, content, false)
                                          .GetComponent<UIEventScoreDetails> ();
          newScoreDetailsGraphic.AssignFrom (score);
				}
				// Update the size of the contanier
				var new_size = content.sizeDelta;                               // the number of scores times 
				// Example: 3 scores give 138, raised to the 267 minimum; 10 scores give 460.
				new_size.y = Mathf.Max (scores.Length * 46, 267);               // the height of the scores, or the minimum, whichever is more
				content.sizeDelta = new_size;
        // Update Report Card
        Score.text = EventManager.Data.CachedScore.ToString ();
        NoScoreIndicator.gameObject.SetActive (scores.Length == 0);
      });
  }

  void UpdateRemainingTime ()
  {
    var remaining_time = ( EventManager.Data.EventFinish - DateTime.UtcNow ).TotalSeconds;
    // Negative remaining time means the event has ended.
    Remaining.text = remaining_time >= 0 ? MathHelper.GetTimeString ((float) remaining_time) : "تمام";
  }
}
