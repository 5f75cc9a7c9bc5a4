/// <summary>
/// Values of the window animator's "State" parameter.
/// </summary>
public enum AnimationStates
{
    UIIdle,
    UIShow
}
