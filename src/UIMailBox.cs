/*
 * Mail box window. Start builds one UIMessageItem per message in Messages.All, newest ID first,
 * sizes the list, and opens the first important unseen message. Showing a message stores it in
 * mCurrentMessage and picks a button label by type. ButtonClick then runs the matching intent or
 * gift action and closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIMailBox : UIWindow {

  public GameObject MessagePrefab;
  public GridLayoutGroup Layout;
  public Text MsgText;
  public Text ButtonText;

  /// <summary>
  /// Maps a message ID to its list row, so Start can click a specific row.
  /// </summary>
  private Dictionary<int, UIMessageItem> mEntries = new Dictionary<int, UIMessageItem>();
  private Message mCurrentMessage;

  void Start()
  {
    var messages = Messages.All.Values;
    foreach (Message msg in messages.OrderByDescending(m => m.ID))
    {
      UIMessageItem item = Instantiate(MessagePrefab, Layout.transform, false).GetComponent<UIMessageItem>();
      item.AssignMessage(msg, this);
      mEntries[msg.ID] = item;

    }
    ButtonText.text = "بازگشت";

    RectTransform layoutRect = Layout.GetComponent<RectTransform>();
    // The height is 39 units per message but never below the current height; 10 messages give 390
    // if the layout is shorter.
    layoutRect.sizeDelta = new Vector2(layoutRect.sizeDelta.x, Mathf.Max(39 * Messages.All.Count, layoutRect.sizeDelta.y));
    // Resets the list's vertical position to the top.
    layoutRect.anchoredPosition = new Vector2(layoutRect.anchoredPosition.x, 0);

    // The search walks Messages.All.Values in their own order, not the descending ID order used
    // for the rows.
    Message message = messages.FirstOrDefault(msg => msg.IsImportant && !msg.IsSeen);
    if(message != null)
      mEntries[message.ID].OnClick();
  }

  public void ShowMessageContents(Message msg)
  {
    mCurrentMessage = msg;
    MsgText.text = msg.Msg;
    ButtonText.text = string.Empty;
    if (msg.Type == MessageTypes.NormalText)
    {
      ButtonText.text = "خب";
    }else if (msg.Type == MessageTypes.IntentEdit || msg.Type == MessageTypes.IntentView)
    {
      ButtonText.text = "نمایش";
    }
    else if (msg.Type == MessageTypes.IntentCall)
    {
      ButtonText.text = "تماس";
    }
    else if (msg.Type == MessageTypes.Gift)
    {
      ButtonText.text = "دریافت هدیه";
    }
    else
    {
      // Any other type falls back to the back label, and ButtonClick then only closes.
      ButtonText.text = "بازگشت";
    }
  }

  /// <summary>
  /// With no message opened yet (mCurrentMessage is null until ShowMessageContents runs), it only closes.
  /// </summary>
  public void ButtonClick()
  {
    if (mCurrentMessage == null)
    {
      CloseWindow();
      return;
    }
    if (mCurrentMessage.Type == MessageTypes.IntentView)
    {
      AndroidGameServices.OpenIntent(mCurrentMessage.URI, AndroidGameServices.Actions.View);
    }
    else if (mCurrentMessage.Type == MessageTypes.IntentEdit)
    {
      AndroidGameServices.OpenIntent(mCurrentMessage.URI, AndroidGameServices.Actions.Edit);
    }
    else if (mCurrentMessage.Type == MessageTypes.IntentCall)
    {
      AndroidGameServices.OpenIntent(mCurrentMessage.URI, AndroidGameServices.Actions.Dial);
    }else if (mCurrentMessage.Type == MessageTypes.Gift)
    {
      // Gift messages pass their URI to the gift code handler.
      UIManager.Instance.UIGiftCode.Gift(mCurrentMessage.URI);
    }
    CloseWindow();
  }
}
