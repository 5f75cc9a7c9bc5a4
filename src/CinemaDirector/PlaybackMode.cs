namespace CinemaDirector
{
    /// <summary>
    /// Defines where playback is available.
    /// </summary>
    public enum PlaybackMode
    {
        /// <summary>
        /// Playback is disabled.
        /// </summary>
        Disabled,

        /// <summary>
        /// Playback is at runtime only.
        /// </summary>
        Runtime,

        /// <summary>
        /// Playback is available in Edit mode.
        /// </summary>
        EditMode,

        /// <summary>
        /// Playback is available whilst in Edit & Runtime.
        /// </summary>
        RuntimeAndEdit
    }
}
