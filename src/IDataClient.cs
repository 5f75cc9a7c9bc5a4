/// <summary>
/// Contract for a component that loads defaults, reads and writes its entries in a shared
/// string-keyed dictionary, and starts up.
/// </summary>
public interface IDataClient
{
    void LoadDefaults();
    void LoadData(System.Version serializationVersion, System.Collections.Generic.Dictionary<string, object> data);
    void SaveData(ref System.Collections.Generic.Dictionary<string, object> data);
    void Startup();
}
