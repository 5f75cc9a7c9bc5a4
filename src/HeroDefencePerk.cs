/*
 * A 24-hour timed perk (60*60*24 seconds) that turns on the hero shield effect and the GameManager
 * flag when activated, and clears both when deactivated.
 */
using System.Collections;
public class HeroDefencePerk : Perk
{
    public HeroDefencePerk() : base(Perks.HeroDefence, 60 * 60 * 24)
    {
    }

    protected sealed override IEnumerator Activate()
    {

        Singleton<UIManager>.Instance.FxManager.SetHeroSheild(true);
        Singleton<GameManager>.Instance.HeroDefencePerk = true;
        yield break;
    }

    protected sealed override void DeActivate()
    {
        Singleton<UIManager>.Instance.FxManager.SetHeroSheild(false);
        Singleton<GameManager>.Instance.HeroDefencePerk = false;

    }
}
