/// <summary>
/// Two hero ability states, with Pending at zero as the default.
/// </summary>
public enum HeroAbilityState
{
    Pending, Purchased
}
