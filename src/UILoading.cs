/*
 * Pool of loading panels. StartLoading shows the first inactive panel with the given text and
 * returns its index as a handle for StopLoading. Loading.Start and Loading.Stop are static
 * shortcuts to UIManager's instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoading : MonoBehaviour {

	public UILoadingContent[] LoadingContent;
  // Use this for initialization
  void Start () {
    CloseAll();
  }

  public int StartLoading(string text)
  {
    int index = 0;
    int i = 0;
    for (i = 0; i < LoadingContent.Length; i++)
    {
      if (!LoadingContent[i].gameObject.activeSelf)
      {
        LoadingContent[i].gameObject.SetActive(true);
        LoadingContent[i].Loading(text);
        index = i;
        break;
      }
    }
    // If every panel is busy, the loop runs to the end and panel 0 is reused. Its earlier handle
    // now refers to the new message; with three busy panels, StartLoading returns 0.
    if (i == LoadingContent.Length)
    {
      StopLoading(0);
      LoadingContent[0].gameObject.SetActive(true);
      LoadingContent[0].Loading(text);
      index = 0;
    }

    return index;
  }

  public void StopLoading(int index)
  {
      LoadingContent[index].gameObject.SetActive(false);    
  }

  void CloseAll()
  {
    foreach (UILoadingContent loadingContent in LoadingContent)
    {
      loadingContent.gameObject.SetActive(false);
    }
  }
}

public static class Loading
{
  public static int Start(string message)
  {
    return UIManager.Instance.Loading.StartLoading(message);
  }

  public static void Stop(int id)
  {
    UIManager.Instance.Loading.StopLoading(id);
  }
}
