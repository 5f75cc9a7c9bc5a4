/*
 * Scrolls a content panel upward. Each frame it moves up by Speed per second unless the user is
 * dragging it, and enabling the window resets it to the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICast : UIWindow
{
    #region Public Fields
    public RectTransform Content;
    public float Speed;
    #endregion

    #region Private Fields
    bool isDragging;
    bool isScrolling;
    #endregion

    #region MonoBehaviour Functions

    void OnEnable()
    {
        // Opening resets to the top and restarts scrolling.
        isScrolling = true;
        Content.anchoredPosition = new Vector2(0, 0);
    }

    #endregion

    #region Public Functions

    public void BeginDrag()
    {
        isDragging = true;
    }
    public void EndDrag()
    {
        isScrolling = true;
        isDragging = false;
    }
    #endregion


    void Update()
    {
        if (isScrolling && !isDragging)
        {
            // Scaled by frame time, so the speed is per second; for example, Speed 50 over a 0.02
            // second frame moves 1 unit.
            Content.anchoredPosition += new Vector2(0, Speed * Time.deltaTime);
        }
    }

}
