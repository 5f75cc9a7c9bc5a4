namespace CinemaDirector
{
    /// <summary>
    /// Determines how the Cutscene will deal with changes made by Cutscene items.
    /// </summary>
    public enum RevertMode
    { 
        /// <summary>
        /// Changes made by Cutscene items will be discarded and the original values restored after the Cutscene has finished or been interrupted.
        /// </summary>
        Revert,

        /// <summary>
        /// Changes made by Cutscene items will be kept after the Cutscene has finished or been interrupted.
        /// </summary>
        Finalize
    }
}
