/// <summary>
/// Three banner positions with explicit values whose order differs from listing order.
/// </summary>
public enum BannerPos
{
    top = 10,
    middle = 15,
    buttom = 12
}
