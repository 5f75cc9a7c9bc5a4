/*
 * Turns the referenced prestige object on or off.
 */
using Dreams;
using UnityEngine;

public class UIPrestigeTransiton : MonoBehaviour {

    public GameObject Prestige;

    public void SetPrestige(bool show)
    {
        Prestige.SetActive(show);
    }

}
