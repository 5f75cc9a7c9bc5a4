/*
 * Moves the loading screen's title and progress bar through the login steps. RegistrationCheckDone
 * puts the bar at 0.1. LoginDone shows 0.2, waits a second and then starts loading the main game
 * scene. From then on, Update maps load progress onto the bar's upper part.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{

    AsyncOperation mLoadOperation;

    public Text Title;
    public Slider Slider;
    public float MinimumLoadTime;

    void Start()
    {
        Title.text = "در حال دریافت اطلاعات";
        // The coroutine's WaitForSeconds runs on scaled time, so a zero time scale carried over
        // from an earlier scene would stall it.
        Time.timeScale = 1;
    }

    public void RegistrationCheckDone()
    {
        Title.text = "در حال پردازش اطلاعات";
        Slider.value = 0.1f;
    }
    public void LoginDone()
    {
        StartCoroutine(LoadGameScene());
    }
    IEnumerator LoadGameScene()
    {
        Title.text = "در حال ورود به بازی";
        Slider.value = 0.2f;
        yield return new WaitForSeconds(1);
        Slider.value = 0f;
        mLoadOperation = SceneExtensions.Load(Scenes.MainGame, true);
    }

    void Update()
    {
        if (mLoadOperation == null)
            return;
        if (Slider.value >= 0.9f)
        {
            Slider.value = Slider.maxValue;
            Title.text = "شروع بازی";
        }
        else
            Slider.value = 0.2f + (mLoadOperation.progress * 0.8f);

    }


}
