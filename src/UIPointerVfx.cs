/*
 * Shows a pointer effect at a local position and starts a coroutine that hides it again 0.4
 * seconds later, so each effect returns to its pool by itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPointerVfx : MonoBehaviour
{
    public void Show(Vector2 position)
    {
        gameObject.SetActive(true);
        transform.localPosition = position;
        StartCoroutine(Kill());
    }

    IEnumerator Kill()
    {
        yield return new WaitForSeconds(0.4f);
        gameObject.SetActive(false);
    }
}
