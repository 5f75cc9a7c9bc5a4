/*
 * Popup that shows a reward icon and caption, counts a timer down once per second, then triggers a
 * fade-out animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RewardWindow : MonoBehaviour
{
    public Text TypeText;
    public Text Timer;
    public Image RewardSign;
    public GameObject Frame;
    public Animator Animator;

    public void ShowReward(RewardType rewardType, float time,string typeText)
    {
        TypeText.text = typeText;
        RewardSign.sprite = Singleton<UIManager>.Instance.RewardManager.RewardIcon(rewardType);
        StartCoroutine(Show(time));
        Animator.SetTrigger("Idle");
    }

    IEnumerator Show(float time)
    {
        var hasTimer = false;
        // Example: time 3 shows 2, 1, 0 one second apart and then fades; time 0 skips the loop and
        // waits 2 s instead.
        while(time > 0)
        {
            time--;
            Timer.text = time.ToString();
            hasTimer = true;
            yield return new WaitForSeconds(1);    
        }
        Timer.text = string.Empty;
        if (!hasTimer)
            yield return new WaitForSeconds(2);
        Animator.SetTrigger("FadeOut");
    }

    void Reset()
    {
        gameObject.SetActive(false);
        Timer.text = string.Empty;
    }
}
