/*
 * Snaps the upgrade-multiplier slider to three stops and pushes the chosen multiplier to
 * GameManager.UpgradeMultiplier.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIMultyplierWindow : MonoBehaviour
{
    public Slider Slider;
    public Text MultiplierText;

    private int mMultiplier = 1;


    /// <summary>
    /// Pushes the default of 1 at start.
    /// </summary>
    private void Start() {
        SetMultiplier();
    }

    /// <summary>
    /// Below 0.5 snaps to 0 (1x), 0.5 up to 1.5 snaps to 1 (10x), and 1.5 and above snaps to 2
    /// (100x); for example, 1.4 becomes 1 and 10x.
    /// </summary>
    public void ValueChange() {
        if(Slider.value >= 1.5f) {
            mMultiplier = 100;
            Slider.value = 2;
            MultiplierText.text = "100 x";
        }
        else if(Slider.value < 1.5f && Slider.value >= .5f) {
            mMultiplier = 10;
            Slider.value = 1;
            MultiplierText.text = "10 x";
        }
        else {
            mMultiplier = 1;
            Slider.value = 0;
            MultiplierText.text = "1 x";
        }

        SetMultiplier();
    }

    private void SetMultiplier() {
        Singleton<GameManager>.Instance.UpgradeMultiplier = mMultiplier;
    }
}
