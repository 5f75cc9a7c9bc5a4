/// <summary>
/// Marks a singleton that survives a prestige: Prestige destroys every other singleton before it
/// reloads the scene.
/// </summary>
public interface IUndestructible
{
}
