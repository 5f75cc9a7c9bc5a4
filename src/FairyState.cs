/// <summary>
/// Three internal fairy states, with Fly at zero as the default.
/// </summary>
internal enum FairyState
{
    Fly,
    Collect,
    Wait
}
