namespace CinemaDirector
{
    /// <summary>
    /// Passes a ShotEventArgs
    /// </summary>
    public delegate void ShotBeginsEventHandler(object sender, ShotEventArgs e);

    /// <summary>
    /// Passes a ShotEventArgs
    /// </summary>
    public delegate void ShotEndsEventHandler(object sender, ShotEventArgs e);
}
