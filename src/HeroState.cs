/// <summary>
/// Four hero states on one line, with NotAvailable at zero as the default.
/// </summary>
public enum HeroState { NotAvailable, Available, Contracted, Killed }
