/*
 * Shows a lock with the unlock level of the next unavailable ability, recomputed on every ability
 * state change.
 */
using Dreams;
using UnityEngine;
using UnityEngine.UI;

public class UISpellManger : MonoBehaviour
{

    public UISpellButton[] Abilitties;
    public GameObject NextLock;
    public Text LevelText;

    void Start()
    {
        Singleton<GameManager>.Instance.OnAbilityStateChanged += Instance_OnAbilityStateChanged;
        RefreshNextLock();
    }

    private void Instance_OnAbilityStateChanged(Ability ability, AbilityState prevState, bool isLoading)
    {
        RefreshNextLock();
    }

    void RefreshNextLock()
    {
        // Stops at the first Invalid ability in array order, so the array needs to be in unlock
        // order. If no ability is Invalid the lock ends up hidden; with an empty array the lock
        // stays as it was.
        foreach (var item in Abilitties)
        {
            if (item.Ability.State == AbilityState.Invalid)
            {
                NextLock.SetActive(true);
                LevelText.text = "سطح " + item.Ability.AvailablityLevel;
                break;
            }
            else
            {
                NextLock.SetActive(false);
            }
        }
    }
}
