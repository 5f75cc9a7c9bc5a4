/// <summary>
/// The gift window that UIManager holds as GiftWindow; nothing opens or fills it beyond what
/// UIWindow gives.
/// </summary>
public class UIGiftReward : UIWindow
{
}
