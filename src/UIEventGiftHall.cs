/*
 * Places one prize control per event prize into a row chosen by the prize's tier, when the hall
 * first starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventGiftHall : MonoBehaviour
{
  public GridLayoutGroup[] Rows;

  void CreateNewPrizeIcon (GridLayoutGroup layout, EventPrizeData data)
  {
    var content = layout.gameObject.GetComponent<RectTransform> ();
    var control = GameObject.Instantiate (EventManager.Data.EventPrizePrefab, content, false)
                  .GetComponent<UIEventPrize> ();
    control.AssignProperties (data);
  }

  void Start ()
  {
    foreach ( var prize in EventManager.Prizes )
    {
      // Tier is 1-based: tier 2 goes to Rows[1].
      CreateNewPrizeIcon (Rows [prize.Tier - 1], prize);
    }
  }
}
