/*
 * Drives the in-game top information bar. It subscribes to a fixed set of message names and
 * decodes server round and room packets into labels and PlayerPrefs. It also routes chat, emotion,
 * head-click and voice events to popups anchored at a seat. Awake sets the static instance and
 * subscribes, Start wires the menu, chat and settings buttons, and OnDestroy unsubscribes with the
 * same array. Every seat popup goes through GetParentLoc, which turns a table chair into one of
 * three scene nodes placed relative to the local player. The round numbers cached from round data
 * are written out again when play starts.
 */
using System;
using UnityEngine;

public class GameInfoPanelManager : MonoBehaviour, ICommand
{

    #region UI
    [SerializeField]
    private GameObject m_BtnMenu;

    [SerializeField]
    private GameObject m_MenuPanel;

    [SerializeField]
    private GameObject m_BtnMenuExit;

    [SerializeField]
    private GameObject m_BtnDissmis;

    [SerializeField]
    private GameObject m_BtnChat;

    [SerializeField]
    private GameObject m_BtnSetting;

    [SerializeField]
    private GameObject m_LbRoomID;

    [SerializeField]
    private GameObject m_LbRound;

    [SerializeField]
    private UILabel ui_CardCount;

    [SerializeField]
    private UILabel ui_Timer;

    [SerializeField]
    private UILabel ui_ScoreKind;

    [SerializeField]
    private UILabel ui_Version;

    [SerializeField]
    private UILabel ui_Piao;

    [SerializeField]
    private UILabel ui_ZhuJinJianBan;


    #endregion

    /// <summary>
    /// Set by the most recent Awake; Instance returns null until one has run.
    /// </summary>
    private static GameInfoPanelManager _instance;

    /// <summary>
    /// Cached from the last round packet and saved as Cur/All when play starts; the defaults 1 and
    /// 4 are what gets saved if no round packet came first.
    /// </summary>
    private int Cure_Round = 1;
    private int All_Round = 4;

    /// <summary>
    /// Awake registers and OnDestroy removes this same array, so a name handled in Execute must
    /// also be listed here to be delivered.
    /// </summary>
    private string[] m_Events = new string[]{"MDM_GF_GAME_SUB_S_ROUND_DATA",
        "MDM_GF_GAME_SUB_S_SHARE_SERVER_ID",
        "Get_User_Chat_Message",
        "Game_Event_Game_Card_Decr",
        "Game_Event_HeadImg_Click",
        "Game_Event_Show_UserChat",
        "MDM_GF_GAME_SUB_S_GAME_STARTPLAY","MDM_GF_GAME_SUB_S_GAME_STARTCANG",
        "MDM_GF_FRAME_SUB_GF_SCENE",
        "Game_Event_Get_User_Position"};//游戏顶部信息面板事件数组

    public static GameInfoPanelManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
        MessageEvent.Instance.RegMultiCmd(this, m_Events);
    }

    void Start() 
    {        
        // Each assignment replaces any earlier onClick on that object rather than adding to it.
        UIEventListener.Get(m_BtnMenu).onClick = BtnMenuClick;
        UIEventListener.Get(m_BtnMenuExit).onClick = MenuExitClick;
        UIEventListener.Get(m_BtnDissmis).onClick = DissmisOnClick;
        UIEventListener.Get(m_BtnChat).onClick = ChatOnClick;
        UIEventListener.Get(m_BtnSetting).onClick = SettingOnClick;

        ui_Version.text = "V " + Global.strVersion;

    }

    void FixedUpdate()
    {
        // Runs every physics step and rewrites the clock label with local time in 24-hour form,
        // e.g. 09:05.
        ui_Timer.text = DateTime.Now.ToString("HH:mm");
    }

    private void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Events);
    }

    public void Execute(Message msg)
    {
        // The body type depends on the name: raw byte arrays for server packets, and a
        // CMD_GR_UserChat, an int, a uint or a string for local events. A body of the wrong type
        // throws at the cast.
        switch (msg.Name)
        {
            case "MDM_GF_GAME_SUB_S_ROUND_DATA":
                CmdBaofang.CMD_S_RoundData roundData = new CmdBaofang.CMD_S_RoundData();
                roundData.Init((byte[])msg.Body);
                // Shown as current/total, e.g. round 2 of 8 gives 2/8.
                m_LbRound.GetComponent<UILabel>().text = roundData.cbCurrentRound + "/" + roundData.cbTotalRound;
                All_Round = roundData.cbTotalRound;
                Cure_Round = roundData.cbCurrentRound;
                // Score types other than 2 and 1 leave both the label and the saved ScoreType
                // unchanged.
                if (roundData.dwScoreType == 0x2)
                {
                    PlayerPrefs.SetString("ScoreType", "胡计分");
                    ui_ScoreKind.text = "胡计分";
                }
                else if (roundData.dwScoreType == 0x1)
                {
                    PlayerPrefs.SetString("ScoreType", "坡计分");
                    ui_ScoreKind.text = "坡计分";
                }

                PlayerPrefs.SetInt("AllRound", roundData.cbTotalRound);

                // The piao text is set only under Global.isSBG; the GanTa block below runs
                // afterwards and can overwrite or clear the same label.
                if (Global.isSBG)
                {
                    if (roundData.dwPiao == 0)
                    {
                        ui_Piao.text = "不漂";
                    }
                    else
                    {
                        ui_Piao.text = "漂"+roundData.dwPiao;
                    }
                }

                // GanTa 1 replaces the label and 2 empties it. Any other value leaves the label as
                // set above and saves an empty string.
                if (roundData.dwGanTa == 0x01)
                {
                    ui_Piao.text = "赶踏胡";
                    PlayerPrefs.SetString("GanTa","赶踏胡");
                }
                else if (roundData.dwGanTa == 0x02)
                {
                    ui_Piao.text = string.Empty;
                    PlayerPrefs.SetString("GanTa","赶踏不胡");
                }
                else
                {
                    PlayerPrefs.SetString("GanTa","");
                }

                // Any value but 2 writes a single space to both the label and PlayerPrefs.
                if (roundData.dwZhuJinJianBan == 0x02)
                {
                    ui_ZhuJinJianBan.text = "桌面精不算主精";
                    PlayerPrefs.SetString("ZhuJinJianBan","桌面精不算主精");
                }
                else
                {
                    ui_ZhuJinJianBan.text = " ";
                    PlayerPrefs.SetString("ZhuJinJianBan"," ");
                }
                break;
            case "MDM_GF_GAME_SUB_S_SHARE_SERVER_ID":
                CmdBaofang.CMD_S_ShareServerID roomId = new CmdBaofang.CMD_S_ShareServerID();
                roomId.Init((byte[])msg.Body);
                m_LbRoomID.GetComponent<UILabel>().text = roomId.dwShareServerID.ToString();
                break;
            case "Get_User_Chat_Message":
                UserChatMessage((CMD_GR_UserChat)msg.Body);
                break;
            case "Game_Event_Game_Card_Decr":
                OnCardDecr((int)msg.Body);
                break;
            case "Game_Event_HeadImg_Click":
                AddUserInfoPanel((uint)msg.Body);
                break;
            case "Game_Event_Show_UserChat":
                ShowUserVoicePanel((string)msg.Body);
                break;
            case "MDM_GF_GAME_SUB_S_GAME_STARTPLAY":
            case "MDM_GF_GAME_SUB_S_GAME_STARTCANG":
                // Saves the cached round numbers under Cur and All, which are separate keys from
                // the AllRound key written on round data.
                PlayerPrefs.SetInt("Cur",Cure_Round);
                PlayerPrefs.SetInt("All",All_Round);

                // An instantiated prefab gets the (Clone) suffix, so this finds the location view
                // added under Game_Event_Get_User_Position and closes it once play starts.
                GameObject locViewAtStart = GameObject.Find("UserLocationView(Clone)");
                if(locViewAtStart!=null)
                {
                    NGUITools.Destroy(locViewAtStart);
                }
                break;
            case "MDM_GF_FRAME_SUB_GF_SCENE":
                // A scene restore closes the location view whenever the table is not in the free
                // state.
                if ((GAME_STATUS)DataManager.Instance.GameData.GameStatus != GAME_STATUS.GAME_SCENE_FREE)
                {                                      
                    GameObject locViewInGame = GameObject.Find("UserLocationView(Clone)");
                    if (locViewInGame != null)
                    {
                        NGUITools.Destroy(locViewInGame);
                    }                    
                } 
                
                break;
            case "Game_Event_Get_User_Position":
                // Creates the view only while none exists and the table is free, so repeated
                // position events never stack copies. The raw body goes to the view, which
                // computes the distances.
                if (GameObject.Find("UserLocationView(Clone)") == null && (GAME_STATUS)DataManager.Instance.GameData.GameStatus == GAME_STATUS.GAME_SCENE_FREE)
                {
                    GameObject locView = NGUITools.AddChild(gameObject, Resources.Load("Prefabs/UI/Game/UserLocationView") as GameObject);
                    locView.GetComponent<UserLocationView>().GetUserDistance((byte[])msg.Body);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 开启菜单listView按钮
    /// </summary>
    /// <param name="go"></param>
    void BtnMenuClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        
       
        // The menu and exit buttons are kept mutually exclusive; MenuExitClick reverses these
        // three calls.
        m_MenuPanel.SetActive(true);
        m_BtnMenu.SetActive(false);
        m_BtnMenuExit.SetActive(true);
    }

    /// <summary>
    /// 关闭菜单listView按钮
    /// </summary>
    /// <param name="go"></param>
    void MenuExitClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        m_MenuPanel.SetActive(false);
        m_BtnMenu.SetActive(true);
        m_BtnMenuExit.SetActive(false);
    }

    /// <summary>
    /// 开启重启游戏确认框
    /// </summary>
    /// <param name="go"></param>
    void DissmisOnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        // QuitGame is passed as the confirm callback, and null as the callback for the other
        // button.
        UIManage.Instance.ShowMessageBox("", "确定是否重启游戏？", QuitGame, null);
    }

    void QuitGame(GameObject btn)
    {
        Debug.LogWarning("exut game");
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    /// <summary>
    /// 开启聊天面板
    /// </summary>
    /// <param name="go"></param>
    void ChatOnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        GameObject prefab = Resources.Load("Prefabs/UI/GameChat/GameChatPanel") as GameObject;
        // Each click instantiates a fresh panel under UI Root; nothing here checks whether one is
        // already open.
        NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
    }

    /// <summary>
    /// 开启设置面板
    /// </summary>
    /// <param name="go"></param>
    void SettingOnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        GameObject prefab = Resources.Load("Prefabs/UI/Setting/SettingPanel") as GameObject;
        NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
    }


    public string GetRoundData()
    {
        string s = m_LbRound.GetComponent<UILabel>().text;
        s = s.Replace("/","");
        // Returns the round label text as displayed, e.g. 2/8.
        return m_LbRound.GetComponent<UILabel>().text;
    }

    public string GetRoomID()
    {
        return m_LbRoomID.GetComponent<UILabel>().text;
    }


    //游戏接收聊天信息
    void UserChatMessage(CMD_GR_UserChat userChat)
    {
        // Decodes the raw chat bytes with the platform encoding before they are matched against
        // the {n} codes.
        string chatMessage = Utility.GetPlatfromEncodingString(userChat.szChatMessage);
        string[] easyChatSrc;
        // Gender 0 selects the male phrase list and any other value the female one. GetUserGender
        // also returns 0 for an unknown sender.
        if (GetUserGender(userChat.dwSendUserID) == 0)
        {
            easyChatSrc = GameChatPanelManager.easychat_male;
        }
        else
        {
            easyChatSrc = GameChatPanelManager.easychat_female;
        }
        string chatContent = chatMessage;
        for (int i = 0; i < easyChatSrc.Length; i++)
        {
            // A message that is exactly {i}, within the length of the phrase list, is swapped for
            // the phrase text and voiced. For example, {3} from a female sender shows
            // easychat_female[3] and plays Chat/f3.
            if (chatContent == "{" + i.ToString() + "}")
            {
                chatContent = easyChatSrc[i];
                PlayChatSound(i, GetUserGender(userChat.dwSendUserID));
                // Codes 6 and 7 are turned into leave and back events and return before any bubble
                // or emotion is shown.
                if (i == 6)
                {
                    MessageEvent.Instance.SendMessage("Game_Event_User_Leave", userChat.dwSendUserID);
                    return;
                }
                else if (i == 7)
                {
                    MessageEvent.Instance.SendMessage("Game_Event_User_Back", userChat.dwSendUserID);
                    return;
                }               
                break;
            }
            else
            {
                chatContent = chatMessage;
            }
        }

        // Codes {10} to {29} are emotions: they play an animation at the sender's seat and skip
        // the text bubble.
        for (int i = 10; i < 30; i++)
        {
            if (chatMessage == "{" + i.ToString() + "}")
            {
                PlayUserEmotion(userChat.dwSendUserID, i);
                return;
            }
        }
        // Scans the three chairs of the local table for the sender and adds the bubble under that
        // seat's node. A missing node ends the method without a bubble.
        for (int i = 0; i < 3; i++)
        {
            GamePlayer otherPlayer = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, i);
            if (otherPlayer != null)
            {
                if (otherPlayer.dwUserID == userChat.dwSendUserID)
                {
                    GameObject parmNode = GetParentLoc(i);
                    if (parmNode == null)
                    {
                        return;
                    }
                    GameObject bubblePrefab = Resources.Load("Prefabs/UI/GameChat/ChatBubble") as GameObject;
                    NGUITools.AddChild(parmNode, bubblePrefab);
                    // The text is set through the shared ChatBubbleManager instance right after
                    // the bubble is added.
                    ChatBubbleManager.Instance.SetInfo(chatContent);
                }
            }
        }
    }

    //游戏内接收玩家自动表情
    void PlayUserEmotion(uint userid,int code)
    {
        // Emotion codes are offset by 10, so code 10 loads Emotion0 and code 29 loads Emotion19.
        // The prefab is loaded once, before the seat search.
        GameObject emotionPrefab = Resources.Load("Prefabs/UI/Anima/Emotion/Emotion" + (code - 10)) as GameObject;
        for (int i = 0; i < 3; i++)
        {                   
            GamePlayer otherPlayer = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, i);
            if (otherPlayer != null)
            {
                if (otherPlayer.dwUserID == userid)
                {
                    GameObject parmNode = GetParentLoc(i);
                    if (parmNode == null)
                    {
                        return;
                    }
                    GameObject objChat = Resources.Load("Prefabs/UI/GameChat/ChatBubble") as GameObject;
                    NGUITools.AddChild(parmNode, emotionPrefab);                    
                }
            }
        }
    }

    /// <summary>
    /// ChairID is a table chair, mapped through the current game logic relative to the local
    /// player's chair. With the three-seat map, local chair 1 and table chair 2 give position 2 and
    /// the node AnimPort/UserLoc2. Positions outside 0 to 2 return null, which every caller treats
    /// as no seat. The local player must be found in RoomManager, and Global.CurrGameLogic must
    /// implement IGameLogic, or this throws.
    /// </summary>
    public GameObject GetParentLoc(int ChairID)
    {
        GamePlayer me = RoomManager.Instance.GetPlayer(DataManager.Instance.UserData.userID);
        int meChairID = me.wChairID;
        int otherChairId = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(meChairID, ChairID);

        GameObject FromNode = null;

        switch (otherChairId)
        {
            case 0:
                FromNode = GameObject.Find("AnimPort/UserLoc0");
                break;
            case 1:
                FromNode = GameObject.Find("AnimPort/UserLoc1");
                break;
            case 2:
                FromNode = GameObject.Find("AnimPort/UserLoc2");
                break;
            default:
                break;
        }
        return FromNode;
    }

    //游戏内监听带发牌数据包
    void OnCardDecr(int count)
    {
        // Negative counts are clamped, so -1 is displayed as a remaining count of 0.
        if (count <= 0)
        {
            count = 0;
        }
        ui_CardCount.text = "剩余牌:" + count;
    }

    //获取该玩家性别
    int GetUserGender(uint UserID)
    {
        // Defaults to 0 when the user is not at the table. Null seats are skipped, and the last
        // matching seat wins.
        int gender = 0;
        GamePlayer[] players = DataManager.Instance.GameData.GetTablePlayers();
        foreach (GamePlayer player in players)
        {
            if (player != null && player.dwUserID == UserID)
            {
                gender = player.cbGender;
            }
        }
        return gender;
    }

    //播放音频
    void PlayChatSound(int number, int Gender)
    {
        // Gender 1 plays the f-prefixed clip and 0 the m-prefixed one, e.g. phrase 3 from gender 0
        // plays Chat/m3; any other value plays nothing.
        if (Gender == 0x01)
        {
            SoundManager.Instance.PlaySound("Chat/f" + number);
        }
        else if (Gender == 0x00)
        {
            SoundManager.Instance.PlaySound("Chat/m" + number);
        }
    }

    /// <summary>
    /// Opens a user info panel at the clicked player's seat, filled from that player's data. It
    /// returns without a panel if the seat node is missing.
    /// </summary>
    void AddUserInfoPanel(uint UserID)
    {
        for (int i = 0; i < 3; i++)
        {
            GamePlayer otherPlayer = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, i);
            if (otherPlayer != null)
            {
                if (otherPlayer.dwUserID == UserID)
                {
                    GameObject parmNode = GetParentLoc(i);
                    if (parmNode == null)
                    {
                        return;
                    }
                    GameObject obj = Resources.Load("Prefabs/UI/Game/UserInfoPanel") as GameObject;
                    obj = NGUITools.AddChild(parmNode, obj);
                    obj.GetComponent<UserInfoManager>().SetInfo(otherPlayer);
                }
            }
        }
    }

    /// <summary>
    /// UserID arrives as a string and is parsed with Convert.ToUInt32 for each occupied chair, so a
    /// non-numeric id throws. The sender's seat gets a chat bubble with placeholder dots.
    /// </summary>
    void ShowUserVoicePanel(string UserID)
    {
        for (int i = 0; i < 3; i++)
        {
            GamePlayer otherPlayer = RoomManager.Instance.GetTableChairPlayer(DataManager.Instance.GameData.meTableID, i);

            if (otherPlayer != null)
            {
                if (otherPlayer.dwUserID == Convert.ToUInt32(UserID))
                {
                    GameObject parmNode = GetParentLoc(i);
                    if (parmNode == null)
                    {
                        return;
                    }
                    GameObject objChat = Resources.Load("Prefabs/UI/GameChat/ChatBubble") as GameObject;
                    NGUITools.AddChild(parmNode, objChat);
                    ChatBubbleManager.Instance.SetInfo("。。。");
                }
            }
        }
    }

}
