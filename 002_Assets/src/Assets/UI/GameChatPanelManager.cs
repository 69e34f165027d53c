/*
 * Sets up the in-game chat panel. Close destroys the panel, and Send sends the typed text when it
 * is not empty. Quick-phrase buttons are filled from the gender's phrase list and send "{i}";
 * emotion buttons send "{10+i}". Every send goes through SendChat, so the panel closes after any
 * one message. Instance points to the live panel from Awake until it is destroyed.
 */
using UnityEngine;

/// <summary>
/// 游戏内聊天面板（Prefabs/UI/GameChat/GameChatPanel）：快捷语按 "{序号}" 发出，收到时由 GameInfoPanelManager 换成文字和语音
/// {6}/{7} 是切出/切回应用时 AppManager 发的离开/回来，不在面板里列出
/// </summary>
public class GameChatPanelManager : MonoBehaviour
{
    public static string[] easychat_male = new string[]
    {
        "快点吧，我等到花儿都谢了",
        "大家好，很高兴见到各位",
        "不要走，决战到天亮",
        "你的牌打得太好了",
        "又断线了，网络怎么这么差",
        "和你合作真是太愉快了",
        "我先离开一下",
        "我回来了",
        "下次再玩吧，我要走了",
        "不好意思，刚才接了个电话",
    };

    /// <summary>
    /// Both fields refer to the same array, so editing an element through either one changes both.
    /// </summary>
    public static string[] easychat_female = easychat_male;   //女声的快捷语文字与男声相同

    private static GameChatPanelManager _instance;

    public static GameChatPanelManager Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private GameObject m_BtnClose;

    [SerializeField]
    private UIGrid m_EasyChatGrid;   //快捷语按钮，子节点上的 UILabel 显示文字

    [SerializeField]
    private UIGrid m_EmotionGrid;    //表情按钮，第 i 个发 "{10+i}"（收到时 GameInfoPanelManager 放 Emotion{i}）

    [SerializeField]
    private UIInput m_Input;

    [SerializeField]
    private GameObject m_BtnSend;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        // Clears the field only if it still points to this panel, so an older panel being
        // destroyed does not wipe out a newer panel's Instance.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void Start()
    {
        UIEventListener.Get(m_BtnClose).onClick = delegate (GameObject go)
        {
            NGUITools.Destroy(gameObject);
        };
        UIEventListener.Get(m_BtnSend).onClick = delegate (GameObject go)
        {
            if (!string.IsNullOrEmpty(m_Input.value))
            {
                SendChat(m_Input.value);
            }
        };
        // Gender 0 picks the male list and any other value the female one.
        string[] easyChat = DataManager.Instance.UserData.gender == 0 ? easychat_male : easychat_female;
        int child = 0;
        // child only advances for phrases that are shown. With 10 phrases and 6 and 7 skipped, 8
        // buttons are filled, and phrase 8 goes to child 6. Buttons beyond the phrases shown keep
        // their prefab text and get no handler.
        for (int i = 0; i < easyChat.Length && child < m_EasyChatGrid.transform.childCount; i++)
        {
            if (i == 6 || i == 7)
            {
                continue;
            }
            GameObject item = m_EasyChatGrid.transform.GetChild(child++).gameObject;
            UILabel label = item.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = easyChat[i];
            }
            // Declared inside the loop, so each closure keeps its own code rather than the last
            // one.
            string code = "{" + i + "}";
            UIEventListener.Get(item).onClick = delegate (GameObject go)
            {
                SendChat(code);
            };
        }
        m_EasyChatGrid.repositionNow = true;
        // The null check in the condition means a missing emotion grid makes the loop run zero
        // times.
        for (int i = 0; m_EmotionGrid != null && i < m_EmotionGrid.transform.childCount; i++)
        {
            string code = "{" + (10 + i) + "}";
            UIEventListener.Get(m_EmotionGrid.transform.GetChild(i).gameObject).onClick = delegate (GameObject go)
            {
                SendChat(code);
            };
        }
    }

    void SendChat(string content)
    {
        SendUtilsPlatform.SendGameChat(content);
        NGUITools.Destroy(gameObject);
    }
}
