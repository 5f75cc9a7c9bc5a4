namespace CinemaDirector
{
    /// <summary>
    /// A list of available property types.
    /// </summary>
    public enum PropertyTypeInfo
    {
        /// <summary>
        /// Alphabetical order puts None at 5; an unset field reads Color.
        /// </summary>
        Color,
        Double,
        Float,
        Int,
        Long,
        None,
        Quaternion,
        Vector2,
        Vector3,
        Vector4
    }
}
