/*
 * Shows big reward popups one at a time. ShowReward queues a reward, and CheckForNextReward starts
 * ShowNext only when no popup is showing. ShowNext shows the title and icon for 3.5 seconds, hides
 * them, then checks the queue again, so queued rewards play back to back in arrival order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIBigReward : MonoBehaviour {

    #region Private Fields 

    struct RewardInfo
    {
        public RewardType Type;
        public double Worth;
        public Sprite ImageIcone;
    }

    /// <summary>
    /// True while a popup is on screen; it blocks a second ShowNext from starting.
    /// </summary>
    bool mInProgress;

    Queue<RewardInfo> mQueue = new Queue<RewardInfo>();
    #endregion

    #region Public Fields 

    public Text Title;

    public Image Icone;

    public GameObject RewardObject;

    #endregion

    #region Open - Close

    public void ShowReward(RewardType type, double worth, Sprite image = null)
    {
        mQueue.Enqueue(new RewardInfo() { Type = type, Worth = worth, ImageIcone = image});
        CheckForNextReward();
    }

    IEnumerator ShowNext()
    {
        mInProgress = true;
        RewardInfo info = mQueue.Dequeue();

        RewardObject.SetActive(true);

        // A worth of 0 shows only the type title; for example, a worth of 50 shows 50 followed by
        // the title.
        Title.text = info.Worth != 0 ? info.Worth.ToString() + info.Type.Title() : info.Type.Title() ;
        // When no image is passed, the default icon for the reward type is taken from the reward
        // manager.
        Icone.sprite = info.ImageIcone == null ? Singleton<UIManager>.Instance.RewardManager.RewardIcon(info.Type) : info.ImageIcone;

        // Scaled time, so the popup stays longer while game time is slowed.
        yield return new WaitForSeconds(3.5f);

        RewardObject.SetActive(false);
        mInProgress = false;

        CheckForNextReward();
    }

    void CheckForNextReward()
    {
        if (!mInProgress && mQueue.Count > 0)
        {
            StartCoroutine(ShowNext());
        }
    }
    #endregion
}
