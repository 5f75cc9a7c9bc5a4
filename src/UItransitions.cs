using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen transitions: the fade to a new background and the flash of the Doom perk.
/// </summary>
public class UItransitions : MonoBehaviour
{
    public GameObject BackChange;
    public Image BackChangeImage;
    public GameObject DoomTransition;
    public float Duration = 1f;

    public void ShowUIBackChange(Sprite backImage)
    {
        BackChangeImage.sprite = backImage;
        StartCoroutine(Show(BackChange));
    }

    public void ShowDoomTransition()
    {
        StartCoroutine(Show(DoomTransition));
    }

    IEnumerator Show(GameObject transition)
    {
        transition.SetActive(true);
        yield return new WaitForSeconds(Duration);
        transition.SetActive(false);
    }
}
