/*
 * Runs the intro on a fixed timeline: play the cutscene, start draining the boss slider after 16
 * s, allow attacks for 9 s starting 3 s later, then after 6 s more show loading and load the
 * Loading scene 5 s after that. Touch either counts taps to reveal the skip button briefly or,
 * during the attack window, plays Arash's attack and lowers the health display.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;
using UnityEngine.UI;
using static Dreams.Network;
using DreamsNet = Net;
using Dreams;
using static Dreams.Store;
using System.Collections.Generic;
using Newtonsoft.Json;

public class IntroSceneManager : MonoBehaviour
{
	public Cutscene Director;
	public GameObject SkipObject;
	public GameObject loading;
	public Slider HealthBar;
	public GameObject Tutorial;
	public ArashCutScene Arash;
	public Text HealtText;
	public Slider BossSlider;
	bool mAttackable = false;

	private System.Collections.IEnumerator Start()
	{
		// Marks the intro as shown before anything plays.
		PlayerPrefs.SetInt("Intro", 1);
		PlayerPrefs.Save();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		BossSlider.value = 15f;

		HealtText.text = mHealth.ToString() + " bb";
		SkipObject.SetActive(false);

		Director.Play();
		yield return new WaitForSeconds(16f);
		StartCoroutine(StartBossTime());
		yield return new WaitForSeconds(3f);
		mAttackable = true;
		Tutorial.SetActive(true);
		SkipObject.SetActive(false);
		yield return new WaitForSeconds(9f);
		mAttackable = false;
		Tutorial.SetActive(false);
		yield return new WaitForSecondsRealtime(6f);
		loading.SetActive(true);
		yield return new WaitForSeconds(5f);
		LoadNextScene();
	}
	IEnumerator SkipEnable()
	{
		SkipObject.SetActive(true);
		yield return new WaitForSeconds(3);
		SkipObject.SetActive(false);
	}
	int mTouchCount = 0;
	float mHealth = 676.567f;
	public void Touch()
	{
		if (!mAttackable)
		{
			// Every fourth tap outside the attack window shows the skip button for 3 s and
			// restarts the count.
			mTouchCount += 1;
			if (mTouchCount > 3)
			{
				StartCoroutine(SkipEnable());
				mTouchCount = 0;
			}
		}
		else
		{
			Tutorial.SetActive(false);
			Arash.Attack();
			HealthBar.value -= 0.001f;
			mHealth -= 0.17f;
			HealtText.text  = mHealth.ToString() + " bb";
		}
	}
	public void LoadNextScene()
	{
		SceneExtensions.Load(Scenes.Loading, true );
	}

	private System.Collections.IEnumerator StartBossTime()
	{
		while (true)
		{
			// Drops 1 unit per real-time second; the loop has no exit and stops only with the
			// component.
			BossSlider.value -= 0.1f;
			yield return new WaitForSecondsRealtime(0.1f);
		}
	}
}
