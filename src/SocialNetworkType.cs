/// <summary>
/// Index of a network in SocialNetWorkManager.SocialNetworks; Telegram is entry 1, the one
/// UITelegramWindow reads.
/// </summary>
public enum SocialNetworkType
{
    Telegram = 1
}
