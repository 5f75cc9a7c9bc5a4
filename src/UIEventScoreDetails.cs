/*
 * Fills one score row with the type label, description and amount of a score entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventScoreDetails : MonoBehaviour
{
  public Text TypeAndTime;
  public Text Description;
  public Text Score;

  public void AssignFrom (EventScoreDetails details)
  {
    TypeAndTime.text = details.Type.ToTypeString ();
    Description.text = details.Description;
    Score.text = details.Amount.ToString ();
  }
}
