/// <summary>
/// A setting stored as an int in PlayerPrefs; IntroSceneManager stores "Intro" as 1, On.
/// </summary>
public enum Toggle
{
    Off,
    On
}
