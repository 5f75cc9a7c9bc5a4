/// <summary>
/// Contract with a single parameterless GetReady method that returns nothing.
/// </summary>
public interface IPrestigeClient
{
    void GetReady();
}
