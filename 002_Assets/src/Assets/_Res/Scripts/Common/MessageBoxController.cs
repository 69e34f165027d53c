/*
 * Shows a confirm box with a title, content, an OK button and an optional cancel button. The
 * caller fills the text and callbacks through SetMessage. A click on either button plays the
 * button sound, runs that button's callback if one was given, then destroys the box's GameObject.
 */
using UnityEngine;

/// <summary>
/// 确认框（预设MessageBox）：标题、内容、确定和取消按钮
/// </summary>
public class MessageBoxController : MonoBehaviour
{
    public UILabel messageTitle;
    public UILabel messageContent;
    public GameObject okButton;
    public GameObject cancelButton;

    private UIEventListener.VoidDelegate m_OkFunc;
    private UIEventListener.VoidDelegate m_CancelFunc;

    void Start()
    {
        UIEventListener.Get(okButton).onClick = EventOnOkBtnClick;
        if (cancelButton != null)
        {
            UIEventListener.Get(cancelButton).onClick = EventOnCancelBtnClick;
        }
    }

    /// <summary>
    /// Can be called right after the box is created, even before Start, because the click handlers
    /// read the stored callbacks only when a button is clicked. Unlike messageTitle, messageContent
    /// is not null-checked here.
    /// </summary>
    public void SetMessage(string title, string content,
        UIEventListener.VoidDelegate okFunc, UIEventListener.VoidDelegate cancelFunc)
    {
        if (messageTitle != null)
        {
            messageTitle.text = title;
        }
        messageContent.text = content;
        m_OkFunc = okFunc;
        m_CancelFunc = cancelFunc;
    }

    private void EventOnOkBtnClick(GameObject button)
    {
        SoundManager.Instance.PlayButtonSound();
        if (m_OkFunc != null)
        {
            m_OkFunc(button);
        }
        Close();
    }

    private void EventOnCancelBtnClick(GameObject button)
    {
        SoundManager.Instance.PlayButtonSound();
        if (m_CancelFunc != null)
        {
            m_CancelFunc(button);
        }
        Close();
    }

    private void Close()
    {
        NGUITools.Destroy(gameObject);
    }
}
