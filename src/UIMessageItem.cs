/*
 * One row in the mailbox list. It shows a message title with an unseen dot and, when clicked,
 * marks the message seen and hands it to the mailbox for display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageItem : MonoBehaviour {


    private UIMailBox mMailBox;
    private Message mMessage;

    public Image SeenNotification;

    public Text Title;

    public void AssignMessage(Message msg, UIMailBox mailBox) {
        mMailBox = mailBox;
        mMessage = msg;
        SeenNotification.gameObject.SetActive(!msg.IsSeen);
        Title.text = msg.Title;

    }

    /// <summary>
    /// AssignMessage must run first, since this uses the stored message and mailbox.
    /// </summary>
    public void OnClick() {
        SeenNotification.gameObject.SetActive(false);
        Messages.SetAsSeen(mMessage.ID);
        mMailBox.ShowMessageContents(mMessage);
    }
}
