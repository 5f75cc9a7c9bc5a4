/// <summary>
/// Contract with a single parameterless Give method that returns nothing.
/// </summary>
public interface IStorePurchaseAction
{
    void Give();
}
