/*
 * Shows the final result screen after all rounds of a room. Awake publishes the instance through a
 * static property. SetInfo takes an ArrayList whose slot 0 holds the all-rounds-end command. It
 * builds a Player wrapper over each UI_Players transform and fills in room, time, round and
 * per-seat stats. It then calls ShowDaYinJia per seat, which turns on the win tag by score and a
 * chain of tie-breaks. The invite button saves and shares a screenshot, and the exit button clears
 * table data, reconnects to the login server and loads the "Main" scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class allGameEndManager : MonoBehaviour {
    public GameObject btn_Invite;
    public GameObject btn_Exit;
    /// <summary>
    /// Folder of the cached head images read by WaitLoadByID. It is set in Start to the persistent
    /// data path.
    /// </summary>
    private string headpath=string.Empty;
    public UILabel UI_RoomID;
    public UILabel UI_Time;
    public UILabel UI_GameRound;
    public UILabel UI_GameKind;
    public Transform[] UI_Players;
    private Player[] m_Players;
    private static allGameEndManager _instance;
    public static allGameEndManager Instance { get { return _instance; } }
    /// <summary>
    /// Also set to the persistent data path. DeleteCatchPicture looks for the old screenshot here.
    /// </summary>
    private string path;

    private void Awake()
    {
        _instance = this;
    }
    // Use this for initialization
    void Start () {
        headpath = Application.persistentDataPath;
        if (btn_Invite != null)
        {
            UIEventListener.Get(btn_Invite).onClick = InviteEvent;
        }
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitEvent;
        }
        Init();
        path = Application.persistentDataPath;
    }
    
    // Update is called once per frame
    void Update () {
    }
    void OnGUI()
    {
    }
    
    private void Init()
    {
        // The game-kind label joins two PlayerPrefs strings with a space. A missing key gives an
        // empty string, so the label can be just a space.
        UI_GameKind.text = PlayerPrefs.GetString("GameName") + " " + PlayerPrefs.GetString("ZhuJinJianBan");
    }

    /// <summary>
    /// 删除截图
    /// </summary>
    private void DeleteCatchPicture()
    {
        // The old screenshot is removed before a new capture, so the file shared later is the new
        // one.
        string file = path + "/Screenshot.png";
        if (System.IO.File.Exists(file))
        {
            System.IO.File.Delete(file);
        }
    }

    private void InviteEvent(GameObject btn)
    {
        DeleteCatchPicture();
        SoundManager.Instance.PlayButtonSound();
        DataManager.Instance.GameData.TablePlayers = null;
        // The capture is written at the end of the frame rather than at once. That is why the
        // share is started from a coroutine below.
        Application.CaptureScreenshot("Screenshot.png", 0);
        StartCoroutine(WeiXinFriend());
    }

    IEnumerator WeiXinFriend()
    {
        // Waits 1.4 seconds so that the screenshot file has time to be written before it is passed
        // to the share call.
        yield return new WaitForSeconds(1.4f);
        Wechat.SharePicture("Screenshot.png");
    }
    
    private void ExitEvent(GameObject btn)
    {
        // Order matters here: global and table state are cleared and the game socket closed before
        // the login connection is opened and the Main scene loaded.
        Global.isSBG = false;
        SoundManager.Instance.PlayButtonSound();
        DataManager.Instance.GameData.TablePlayers = null;
        SocketManage.Instance.CloseSoket();
        SocketManage.Instance.ConnectLoginServer();
        Application.LoadLevel("Main");
    }


    /// <summary>
    /// 等待加载头像
    /// </summary>
    public void WaitLoadByID()
    {
        // Covers exactly three seats. It needs SetInfo to have set UserID and m_Players first, or
        // the indexing fails.
        for (int i = 0; i < 3; i++)
        {
            // Head images are cached per user as head<userID>.jpg in headpath, and seats with no
            // cached file keep their current texture.
            string path = headpath + "/head" + UserID[i] + ".jpg";
            if (System.IO.File.Exists(path))
            {

                byte[] bytes = System.IO.File.ReadAllBytes(path);
                // The 1x1 size is only a start value: LoadImage resizes the texture to the size of
                // the decoded image.
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(bytes);

                m_Players[i].GameObjectHeadImg.GetComponent<UITexture>().mainTexture = tex;
            }
        }
    }
    /// <summary>
    /// Counts how many seats fell into the non-tie branch of ShowDaYinJia. It is never reset, so it
    /// keeps adding up across SetInfo calls.
    /// </summary>
    int Count = 0;
    private uint[] UserID;
    public void SetInfo(System.Collections.ArrayList list)
    {
        MessageEvent.Instance.SendMessage("Game_Event_DisGame_Panel_Btn_Exit_True",null);
        CmdBaofang.CMD_S_AllGameRoundsEnd cmd = (CmdBaofang.CMD_S_AllGameRoundsEnd)list[0];
        int ZimoIndex = (int)list[1];
        int FangpaoIndex = (int)list[2];
        UserID = new uint[3];
        // The command's own array replaces the one just made, so UserID holds however many IDs the
        // command holds.
        UserID = cmd.dwUserID;
        if (UI_Players.Length > 0)
        {
            // One wrapper per UI_Players slot. The seat loop below reads m_Players[0..2], so at
            // least three transforms are needed.
            m_Players = new Player[UI_Players.Length];
            for (int i = 0; i < UI_Players.Length; i++)
            {
                m_Players[i] = new Player(UI_Players[i]);
            }
        }
        UI_RoomID.text = "房号：" + PlayerPrefs.GetInt("RoomID") + "    "+ PlayerPrefs.GetString("ScoreType");
        UI_Time.text = "" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        UI_GameRound.text = PlayerPrefs.GetInt("AllRound") + " 局";

        for (int i=0;i < 3;i++)
        {
            byte[] names = new byte[32];
            for (int j = 0; j < names.Length; j++)
            {
                // szAccounts packs 32 bytes per seat, one after another: seat i owns bytes i*32 to
                // i*32+31, so seat 2 reads 64 to 95.
                names[j] = cmd.szAccounts[i * 32 + j];
            }
            m_Players[i].Name = Utility.GetPlatfromEncodingString(names);
            m_Players[i].UserID = cmd.dwUserID[i];
            // The head download runs as a coroutine, so the image may appear after SetInfo
            // returns.
            StartCoroutine(DownLoadManager.Instance.WaitLoadByID(cmd.dwUserID[i], m_Players[i].GameObjectHeadImg));
            m_Players[i].ZiMoCount = cmd.dwZiMOCount[i];
            m_Players[i].FangChongCount = cmd.dwFangPaoCount[i];
            m_Players[i].PoCount = cmd.dwPoCount[i];
            m_Players[i].HuTimeCount = cmd.dwHuTimes[i];
            m_Players[i].AllScore = cmd.lGameScore[i];
            // Called once per seat after that seat's stats are filled. Several calls share the
            // Count field.
            ShowDaYinJia(cmd, i);

        }
    }
    private void ShowDaYinJia(CmdBaofang.CMD_S_AllGameRoundsEnd cmd,int i)
    {

        // Recomputed for every seat. The result is the same each time because the scores do not
        // change.
        int BigWinner = GetBigWinner(cmd.lGameScore);
        if (i == BigWinner)//最大玩家不比
        {
            return;
        }
        // Since BigWinner already has the highest score, ">=" holds here only for a seat tied with
        // it. Ties are settled by more hu times, then more self-draw wins, then more discard-feed
        // counts, and a full tie tags BigWinner. With scores {20, 20, -40}, seat 1 ties seat 0,
        // and 5 hu times against 4 tags seat 1.
        if (BigWinner != GameConst.INVALID_CHAIR && cmd.lGameScore[i] >= cmd.lGameScore[BigWinner] && cmd.lGameScore[BigWinner] > 0)
        {
            if (cmd.dwHuTimes[i] == cmd.dwHuTimes[BigWinner])
            {
                if (cmd.dwZiMOCount[i] == cmd.dwZiMOCount[BigWinner])
                {
                    if (cmd.dwFangPaoCount[i] == cmd.dwFangPaoCount[BigWinner])
                    {
                        m_Players[BigWinner].WinTag = true;
                    }
                    else if (cmd.dwFangPaoCount[i] > cmd.dwFangPaoCount[BigWinner])//放炮次数优先
                    {
                        m_Players[i].WinTag = true;
                    }
                    else if (cmd.dwFangPaoCount[i] < cmd.dwFangPaoCount[BigWinner])
                    {
                        m_Players[BigWinner].WinTag = true;
                    }


                }
                else if (cmd.dwZiMOCount[i] > cmd.dwZiMOCount[BigWinner])
                {
                    m_Players[i].WinTag = true;
                }
                else if (cmd.dwZiMOCount[i] < cmd.dwZiMOCount[BigWinner])
                {
                    m_Players[BigWinner].WinTag = true;
                }


            }

            else if (cmd.dwHuTimes[i] > cmd.dwHuTimes[BigWinner])
            {
                m_Players[i].WinTag = true;
            }
            else if (cmd.dwHuTimes[i] < cmd.dwHuTimes[BigWinner])
            {
                m_Players[BigWinner].WinTag = true;
            }


        }
        else
        {
            // Reached by seats that scored below BigWinner, or when no seat scored above zero.
            // With scores {30, -10, -20}, seats 1 and 2 land here, and on the second one Count
            // reaches 2 and seat 0 is tagged.
            Count++;
            if (Count == 2&&BigWinner != GameConst.INVALID_CHAIR)
            {
                m_Players[BigWinner].WinTag = true;
            }
        }
    }
    /// <summary>
    /// 获取最大玩家 如果为0没有玩家，则返回65535
    /// </summary>
    /// <param name="score"></param>
    /// <returns></returns>
    private int GetBigWinner(long[] score)
    {
        int BigUser = GameConst.INVALID_CHAIR;
        long maxScore = 0;
        // Only scores strictly above zero and above the current best count, so the first seat
        // among equal top scores wins. If every score is zero or negative, INVALID_CHAIR is
        // returned.
        for (int i = 0; i < score.Length; i++)
        {
            if (score[i] > maxScore)
            {
                BigUser = i;
                maxScore = score[i];
            }
        }
        return BigUser;
    }
    /// <summary>
    /// 获取数值最大的玩家 如果没有玩家，则返回65535
    /// </summary>
    /// <param name="T"></param>
    /// <returns></returns>
    private int GetBigUser(uint[] T)
    {
        int BigUser = GameConst.INVALID_CHAIR;
        uint maxValue = 0;
        for (int i = 0; i < T.Length; i++)
        {
            // Because of ">=", the last seat among equal top values wins. Any uint is >= 0, so a
            // non-empty array always yields a real index.
            if (T[i] >= maxValue)
            {
                BigUser = i;
                maxValue = T[i];
            }
        }
        return BigUser;
    }

    /// <summary>
    ///  判断是否有与最大玩家分数相同的
    /// </summary>
    /// <param name="score"></param>
    /// <param name="MaxChair"></param>
    /// <returns></returns>
    private bool isSameMaxScore(long[] score, int MaxChair)
    {
        for (int i = 0; i < score.Length; i++)
        {
            // MaxChair must be a real index into score; the seat is skipped so that it is not
            // compared with itself.
            if (i == MaxChair)
            {
                continue;
            }
            if (score[i] == score[MaxChair])
            {
                return true;
            }

        }
        return false;
    }
    /// <summary>
    /// 判断是否有与最大玩家相同胡次的
    /// </summary>
    /// <param name="T"></param>
    /// <param name="MaxChair"></param>
    /// <returns></returns>
    private bool isSameTCount(uint[] T, int MaxChair)
    {
        for (int i = 0; i < T.Length; i++)
        {
            if (i == MaxChair)
            {
                continue;
            }
            // Same check as isSameMaxScore, used for a uint count array such as hu times.
            if (T[i] == T[MaxChair])
            {
                return true;
            }

        }
        return false;
    }
    /// <summary>
    /// View over one seat's result row. All child lookups use fixed paths under the given
    /// transform, so the prefab must contain each path.
    /// </summary>
    class Player
    {
        private Transform m_Root;
        private GameObject m_Wrap;
        private GameObject m_goHeadImg;
        private UITexture m_HeadImg;
        private UILabel m_Name;
        private UILabel m_UserID;
        private UILabel m_ZiMoCount;//自摸次数
        private UILabel m_PoCount;//包铳次数
        private UILabel m_HuTimeCount;//胡的次数
        private UILabel m_FangChongCount;//放铳次数
        private UILabel m_AllScore;//总分数

        private GameObject m_WinTag;
        private GameObject m_HostTag;

        public Player(Transform transform)
        {
            m_Root = transform;
            m_Wrap = m_Root.FindChild("Wrap").gameObject;
            m_goHeadImg = m_Root.FindChild("Wrap/HeadBG/HeadImg").gameObject;
            // The same HeadImg child backs both m_goHeadImg, which is handed to loaders, and
            // m_HeadImg, which the HeadImg setter uses.
            m_HeadImg = m_Root.FindChild("Wrap/HeadBG/HeadImg").GetComponent<UITexture>();
            m_Name = m_Root.FindChild("Wrap/Name").GetComponent<UILabel>();
            m_UserID = m_Root.FindChild("Wrap/UserID").GetComponent<UILabel>();
            m_ZiMoCount = m_Root.FindChild("Wrap/UserGameInfo/ziMo/Count").GetComponent<UILabel>();
            // Counters start at "0", so a row shows zeros until SetInfo writes real values.
            m_ZiMoCount.text = "0";
            m_PoCount = m_Root.FindChild("Wrap/UserGameInfo/poCount/Count").GetComponent<UILabel>();
            m_PoCount.text = "0";
            m_FangChongCount = m_Root.FindChild("Wrap/UserGameInfo/fangPao/Count").GetComponent<UILabel>();
            m_FangChongCount.text = "0";
            m_AllScore = m_Root.FindChild("Wrap/UserGameInfo/AllScore/Count").GetComponent<UILabel>();
            m_AllScore.text = "0";
            m_HuTimeCount = m_Root.FindChild("Wrap/UserGameInfo/huTimes/Count").GetComponent<UILabel>();
            m_HuTimeCount.text = "0";
            m_WinTag = m_Root.FindChild("Wrap/WinTag").gameObject;
            // The win tag starts hidden, and only ShowDaYinJia turns it on.
            m_WinTag.SetActive(false);
        }
        public void SetActive(bool show)
        {
            Wrap = show;
        }
        public bool Wrap { set { m_Wrap.SetActive(value); } }
        public GameObject GameObjectHeadImg { get { return m_goHeadImg; } set { m_goHeadImg = value; } }
        /// <summary>
        /// The value is a Resources path, and the texture is loaded from the Resources folder when
        /// the property is set.
        /// </summary>
        public string HeadImg { set { m_HeadImg.mainTexture = Resources.Load<Texture>(value); } }
        public string Name { set { m_Name.text = value; } }
        public uint UserID { set { m_UserID.text = value.ToString(); } }
        public uint ZiMoCount { set { m_ZiMoCount.text = value.ToString(); } }
        public uint PoCount { set { m_PoCount.text = value.ToString(); } }
        public uint HuTimeCount { set { m_HuTimeCount.text = value.ToString(); } }
        public uint FangChongCount { set { m_FangChongCount.text = value.ToString(); } }
        public long AllScore { set { m_AllScore.text = value.ToString(); } }
        /// <summary>
        /// The getter turns the GameObject into a bool, so it tells whether the tag object exists,
        /// not whether it is shown. The setter shows or hides the tag.
        /// </summary>
        public bool WinTag { get { return m_WinTag; } set { m_WinTag.SetActive(value); } }
    }
}
