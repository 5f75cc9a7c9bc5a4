/// <summary>
/// Two perk states, with DeActivated at zero as the default.
/// </summary>
public enum PerkState { DeActivated, Activated }
