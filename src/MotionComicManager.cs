/*
 * Shows a loading indicator and plays the comic video the first time this scene starts. It then
 * loads the Intro scene, or the Loading scene when the Intro preference equals Toggle.On. The
 * shown flag is saved as soon as playback is requested, so later launches skip the video.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MotionComicManager : MonoBehaviour
{

    public GameObject Loading;

	void Start ()
    {
        Loading.SetActive(true);
        if (HasShownComic)
        {
            LoadNext();
        }
        else
        {
            Dreams.GameServices.PlayVideo("Comic.mp4", "رد کردن", LoadNext);
            HasShownComic = true;
        }
    }

    /// <summary>
    /// The skipped argument is not read here.
    /// </summary>
    void LoadNext(bool skipped = false)
    {
        Loading.SetActive(false);
        if (PlayerPrefs.GetInt("Intro") == (int)Toggle.On)
            SceneExtensions.Load(Scenes.Loading, true);
        else
            SceneExtensions.Load(Scenes.Intro, true);

    }

    static bool HasShownComic
    {
        get { return PlayerPrefs.GetInt("HasShownComic", 0) == 1; }
        set
        {
            // Saved right away so the flag persists even if the app closes during the video.
            PlayerPrefs.SetInt("HasShownComic", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
	
}
