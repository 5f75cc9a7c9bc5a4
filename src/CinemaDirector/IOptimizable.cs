namespace CinemaDirector
{
    /// <summary>
    /// Is a simple structure for checking whether a Cutscene can be optimized.
    /// </summary>
    internal interface IOptimizable
    {
        /// <summary>
        /// Can we cache reference to track components for faster playback.
        /// </summary>
        bool CanOptimize { get; set; }

        /// <summary>
        /// Optimize Cutscene.
        /// </summary>
        void Optimize();
    }
}
