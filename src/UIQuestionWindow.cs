/*
 * One window serves both OK-only dialogs and yes/no questions. Dialog.Show forwards to UIManager's
 * question window, which shows the matching layout, stores the OK callback and turns off touch
 * events for non-closable boxes. Ok closes the window only if it is closable, then runs the stored
 * callback.
 */
using Dreams;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marked serializable so its name and question strings can be stored in serialized data.
/// </summary>
[System.Serializable]
public class QuestionContent
{
    public string Name;
    public string Question;
}
public class UIQuestionWindow : UIWindow
{
    public Text QuesestionText;
    public Text OkText;
    public Text NoText;
    public GameObject QuestionLayout;
    public GameObject DialogLayout;

    bool mClosable;
    System.Action mPostQuestionAction;

    public void OpenQuestionBox(DialogType type, string text, System.Action okClickAction, bool closable)
    {
        mClosable = closable;
        DialogLayout.SetActive(type == DialogType.Dialog);
        QuestionLayout.SetActive(type == DialogType.Question);
        OpenWindow();

        mPostQuestionAction = okClickAction;
        QuesestionText.text = text;
        // A non-closable box stays open after Ok, and nothing in this class turns touch events
        // back on.
        if (!closable)
        {
            InputManager.TouchEvents = false;
        }
    }

    public void Ok()
    {
        if (mClosable)
        {
            CloseWindow();
        }

        if (mPostQuestionAction != null)
        {
            mPostQuestionAction();
        }
    }

}

public static class Dialog
{
    public static void Show(DialogType type, string text, System.Action okClickAction = null, bool closable = true)
    {
        Singleton<UIManager>.Instance.QuestionWindow.OpenQuestionBox(type, text, okClickAction, closable);
    }
}
