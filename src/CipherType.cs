/// <summary>
/// Three cipher kinds; None is last at two, so the default is Int.
/// </summary>
internal enum CipherType
{
    Int,
    Float,
    None
}
