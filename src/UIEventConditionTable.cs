/*
 * Fills a grid with one row per event condition when the window first starts, then sizes the
 * content to the rows and scrolls it to the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventConditionTable : UIWindow
{
  public GridLayoutGroup ParentLayout;
  public GameObject EventScoreDetailsPrefab;

  void Start ()
  {
    var content = ParentLayout.GetComponent<RectTransform> ();
    foreach ( var condition in EventManager.Data.Conditions )
    {
      var newcondgraphic = GameObject.Instantiate (EventScoreDetailsPrefab, content, false)
                                .GetComponent<UIEventScoreDetails> ();
      newcondgraphic.AssignFrom (condition);
    }
    var new_size = content.sizeDelta;                           // the number of conditions times 
    new_size.y = EventManager.Data.Conditions.Length * 46; // the height of the conditions
    content.sizeDelta = new_size;
    // Zeroing y shows the list from its top; 3 conditions give height 138.
    content.anchoredPosition = new Vector2 (content.anchoredPosition.x, 0);
  }
}
