/// <summary>
/// Four scenes, with Loading at zero as the default.
/// </summary>
public enum Scenes
{
    Loading, MainGame, MotionComic, Intro
}
