/// <summary>
/// Checks a versioned, string-keyed data dictionary and returns whether it passes.
/// </summary>
public interface IDataValidator
{
    bool Validate(System.Version serializationVersion, System.Collections.Generic.Dictionary<string, object> data);
}
