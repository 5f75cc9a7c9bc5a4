/*
 * A single loading panel whose Loading call only sets its explanation text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadingContent : MonoBehaviour {

  public Text ExplainText;
  

  public void Loading(string text)
    {
    ExplainText.text = text;
    }
}
