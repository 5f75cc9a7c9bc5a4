namespace CinemaDirector
{
    /// <summary>
    /// Passes a CutsceneEventArgs when invoked.
    /// </summary>
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);
}
