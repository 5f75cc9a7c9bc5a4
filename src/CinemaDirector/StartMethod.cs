namespace CinemaDirector
{
    /// <summary>
    /// Specifies if and how the Cutscene will play after Awake()
    /// </summary>
    public enum StartMethod
    {
        /// <summary>
        /// Play on Start()
        /// </summary>
        OnStart,

        /// <summary>
        /// Play on OnTriggerEnter()
        /// </summary>
        OnTrigger,

        /// <summary>
        /// The Cutscene will not play automatically.
        /// </summary>
        None
    }
}
