using UnityEngine;

/// <summary>
/// Base of the pop-up windows: a window is open while its GameObject is active, so the subclasses'
/// OnEnable and OnDisable run on open and close.
/// </summary>
public class UIWindow : MonoBehaviour
{
    public virtual void OpenWindow()
    {
        gameObject.SetActive(true);
        Singleton<SoundManager>.Instance.PlayOpenWindow();
    }

    public virtual void CloseWindow()
    {
        gameObject.SetActive(false);
        Singleton<SoundManager>.Instance.PlayCloseWindow();
    }
}
