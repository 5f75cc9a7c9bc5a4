/// <summary>
/// Five ability states, starting with Invalid at zero, the default value.
/// </summary>
public enum AbilityState
{
    Invalid,
    Available,
    Charging,
    Ready,
    Firing
}
