/*
 * Shows one chat line in a bubble and destroys the bubble after m_ShowTime seconds; each SetInfo
 * call cancels the pending Close and restarts the full timer. The latest bubble to wake is
 * Instance, cleared on destroy only if it still points to itself.
 */
using UnityEngine;

/// <summary>
/// 座位旁的聊天气泡（Prefabs/UI/GameChat/ChatBubble），显示几秒后自己消失
/// </summary>
public class ChatBubbleManager : MonoBehaviour
{
    private static ChatBubbleManager _instance;

    public static ChatBubbleManager Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private UILabel m_LbContent;

    [SerializeField]
    private float m_ShowTime = 3f;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void SetInfo(string content)
    {
        m_LbContent.text = content;
        CancelInvoke("Close");
        Invoke("Close", m_ShowTime);
    }

    void Close()
    {
        NGUITools.Destroy(gameObject);
    }
}
