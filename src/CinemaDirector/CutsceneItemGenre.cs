/*
 * Declares nine cutscene item genres, numbered zero to eight in listed order, with ActorItem the
 * default.
 */
namespace CinemaDirector
{
    /// <summary>
    /// Available Cutscene Genres.
    /// </summary>
    public enum CutsceneItemGenre
    {
        ActorItem,
        AudioClipItem,
        CameraShot,
        CurveClipItem,
        GlobalItem,
        MecanimItem,
        MultiActorCurveClipItem,
        TransformItem,
        ComponentItem
    }
}
