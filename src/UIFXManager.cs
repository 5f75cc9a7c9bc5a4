using UnityEngine;

/// <summary>
/// Turns the screen effects of the abilities and perks on and off.
/// </summary>
public class UIFXManager : MonoBehaviour
{
    public GameObject GanjGharoonFx, GhoreshGhoolAsaFx, KamandaranFx, NooreIzadiFx, RadAsaFx, TireGeranFx;
    public GameObject HeroSheild;
    public GameObject PowerOfTouchFx;

    public void SetAbilityFx(Abilities ability, bool active)
    {
        // In the order of the Abilities values.
        GameObject[] fx = { GanjGharoonFx, GhoreshGhoolAsaFx, KamandaranFx, NooreIzadiFx, RadAsaFx, TireGeranFx };
        fx[(int)ability].SetActive(active);
    }

    public void SetHeroSheild(bool active)
    {
        HeroSheild.SetActive(active);
    }

    public void SetPowerOfTouchFx(bool active)
    {
        PowerOfTouchFx.SetActive(active);
    }
}
