/// <summary>
/// A plugin script that Sandman adds, by reflection, to the persistent "Dream Plugins" object.
/// </summary>
public interface DreamSceneScript
{
    string GetName();
}
