/*
 * Shows one seat at the game table: the player's avatar, nickname, score and cang count, plus the
 * ready, banker, room-master, offline and head-mask markers. Each instance owns one on-screen seat
 * index in ChairID and learns which user sits there from broadcast messages, registered in Awake
 * and removed in OnDestroy. Execute routes each subscribed message to a handler. Handlers turn
 * server chair numbers into seat indices through GetPlayerChair, relative to the local player's
 * chair, and act only when the result equals ChairID or when the message's user id equals UserID.
 * UserID is set when a player sits and reset to 0 when they stand, so later matches depend on it.
 */
using UnityEngine;
using System.Collections;


public class GamePlayerView : MonoBehaviour,ICommand
{
	#region Field
	[SerializeField]
	private GameObject m_Wrap;
	[SerializeField]
	private GameObject m_HeadImg;


	[SerializeField]
	private GameObject m_BankUser;
	[SerializeField]
	private GameObject m_Ready;
	[SerializeField]
	private GameObject m_RoomMaster;
	[SerializeField]
	private UILabel m_Nickname;
    [SerializeField]
    private UILabel m_Score;

    [SerializeField]
    private UILabel m_CangNumber;

	/// <summary>
	/// 动画位置
	/// </summary>
	[SerializeField]
	private Transform m_OperateAnimLocation;


	[SerializeField]
	private Timer m_Timer;


	/// <summary>
	/// Seat index in local view order, serialized so each seat object in the scene carries its own
	/// value; it is compared with GetPlayerChair results, never with raw server chair numbers.
	/// </summary>
	[SerializeField]
	private int m_ChairID;
    public int ChairID
    {
        get { return m_ChairID; }
        set { m_ChairID = value; }
    }

    /// <summary>
    /// User currently shown in this seat, with 0 meaning empty; set by PlayerSit, cleared on
    /// stand-up, and matched against user ids in status, avatar-download and head-mask messages.
    /// </summary>
    [SerializeField]
    private uint m_UserID;
    public uint UserID
    {
        get { return m_UserID; }
        set { m_UserID = value;}
    }

    [SerializeField]
    private GameObject m_UserOffline;

    [SerializeField]
    private GameObject m_HeadObject;
    
	#endregion

	#region Property


	/// <summary>
	/// Shared session data from DataManager, read here for the local chair, the local table and the
	/// current game status.
	/// </summary>
	private GameData       m_GameData;
	private UserData       m_UserData;

	private byte[] m_CardsData = new byte[3];

	/// <summary>
	/// Message names this view subscribes to; the same array is passed to RegMultiCmd and
	/// RemoveMultiCmd, so registration and removal cover the same set.
	/// </summary>
	private string[] m_Messages = new string[]
	{
        "Game_User_Status",
        "MDM_GR_USER_SUB_GR_USER_SCORE",//分数改变
        "Game_Event_Game_End",
        "Game_Event_Game_Ready",
		"Game_Event_Game_Start_Play",
		"Game_Event_Game_Start_Cang",
        "Game_Event_Game_Cang_Info",
        "Game_Event_Game_Scene",
        "Game_Event_Ready_Click",
        "Game_Event_ChangeTable",
        "Common_Event_DownLoadFace_Finish",  
        "MDM_GF_GAME_SUB_S_SEND_USER_SCORE",
        "Game_Event_User_Back",
        "Game_Event_User_Leave",
	};

	#endregion

	// Use this for initialization

	void Awake()
	{
		m_GameData = DataManager.Instance.GameData;
		m_UserData = DataManager.Instance.UserData;
		// Registering in Awake, before Start runs, lets messages that arrive before this view's
		// Start still reach Execute.
		MessageEvent.Instance.RegMultiCmd(this, m_Messages);


	}
	

	void Start () 
	{
		Init();
        // The handler reads m_UserID when the click happens, so it broadcasts whoever sits in the
        // seat at click time rather than at setup time.
        UIEventListener.Get(this.m_HeadImg).onClick = delegate(GameObject go)
        {
            MessageEvent.Instance.SendMessage("Game_Event_HeadImg_Click", this.m_UserID);

        };
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}


	void OnDestroy()
	{
		MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
	}

	/// <summary>
	/// 分发消息
	/// </summary>
	/// <param name="message"></param>
	public void Execute(Message message)
	{
		switch (message.Name)
		{
            case "Game_User_Status":
                CMD_GR_UserStatus status = (CMD_GR_UserStatus)message.Body;
                // The offline marker is toggled only for this seat's own user; the full status is
                // still passed to OnUserStatus afterwards, because sit events for other users
                // matter there too.
                if (status.dwUserID == UserID && status.cbUserStatus == (byte)USER_STATUS.US_OFFLINE)
                {
                    this.SetUserOffline(true);
                }
                else if (status.dwUserID == UserID && status.cbUserStatus != (byte)USER_STATUS.US_OFFLINE)
                {
                    this.SetUserOffline(false);
                }

                OnUserStatus(status);
				break;
            case "MDM_GR_USER_SUB_GR_USER_SCORE":
                break;
			case "Game_Event_Game_Scene":
				OnGameScene(message.Body);
				break;
            case "Game_Event_Game_End":
                OnGameEnd((ArrayList)message.Body);
                break;
			case "Game_Event_Game_Ready":
				OnGameReady();
				break;
			case "Game_Event_Game_Start_Play":
				OnGameStartPlay((CmdHuapai.CMD_S_GameStartPlay)message.Body);
				break;
			case "Game_Event_Game_Start_Cang":
				// The two game variants carry different command types for the same event;
				// Global.isSBG selects the cast, and a body of the other type would throw
				// InvalidCastException.
				if (Global.isSBG)
				{
					CmdHuapaiSBG.CMD_S_GameStartCang cmdSBG = (CmdHuapaiSBG.CMD_S_GameStartCang)message.Body;
					OnGameStartCang(cmdSBG.wBankerUser);
				}
				else
				{
				    CmdHuapai.CMD_S_GameStartCang cmd = (CmdHuapai.CMD_S_GameStartCang)message.Body;
                    OnGameStartCang(cmd.wBankerUser);
				}

				break;
            case "Game_Event_Game_Cang_Info":
                OnGameCangInfo((CmdHuapai.CMD_CANG_INFO)message.Body);
                break;
			case "Game_Event_Game_Operate_Result":
				OnOperateResult((ArrayList)message.Body);
				break;
			case "Game_Event_Ready_Click":
				OnReadyClick();
				break;
            case "Game_Event_ChangeTable":
                OnChangeTable();
                break;
            case "Common_Event_DownLoadFace_Finish":
                OnDownLoadFinish((uint)message.Body);
                break;
            case "MDM_GF_GAME_SUB_S_SEND_USER_SCORE":
                OnUserScore((byte[])message.Body);
                break;
            case "Game_Event_User_Back":
                //socket已连接
                this.HideHeadMask((uint)message.Body);
                break;
            case "Game_Event_User_Leave":
                //socket未连接
                this.ShowHeadMask((uint)message.Body);
               
                break;
		}
		
	}

	#region 方法

	/// <summary>
	/// Hides every seat element and blanks the texts, so the seat stays empty until a sit message
	/// fills it.
	/// </summary>
	private void Init()
	{
        int index = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(m_GameData.meChairID, m_GameData.meChairID);
		m_HeadImg.SetActive(false);
        m_Ready.SetActive(false);
        m_BankUser.SetActive(false);
        m_RoomMaster.SetActive(false);
        m_Timer.gameObject.SetActive(false);
        m_CangNumber.text = "0";
        m_Nickname.text = string.Empty;
        m_Score.text = string.Empty;
        m_CangNumber.transform.parent.gameObject.SetActive(false);
        m_UserOffline.SetActive(false);
	}

	private void OnSendCard()
	{

	}

    private void OnGameScene(object data)
    {
        // The game status already stored in GameData decides which status struct the body holds,
        // so the cast follows both the status and the variant flag.
        int status = m_GameData.GameStatus;
        if (status == GameData.GAMESTATUS_PLAY)
        {
            if (Global.isSBG)
            {
                CmdHuapaiSBG.CMD_S_StatusPlay cmd = (CmdHuapaiSBG.CMD_S_StatusPlay)data;
                SetBankUser(cmd.wBankerUser);
            }
            else
            {
                CmdHuapai.CMD_S_StatusPlay cmd = (CmdHuapai.CMD_S_StatusPlay)data;
                SetBankUser(cmd.wBankerUser);
            }
        }
        if (status == GameData.GAMESTATUS_CANG)
        {
            if (Global.isSBG)
            {
                CmdHuapaiSBG.CMD_S_StatusCang cmd = (CmdHuapaiSBG.CMD_S_StatusCang)data;
                SetBankUser(cmd.wBankerUser);
            }
            else
            { 
                CmdHuapai.CMD_S_StatusCang cmd = (CmdHuapai.CMD_S_StatusCang)data;
                SetBankUser(cmd.wBankerUser);
            }
                
        }
        if (status == GameData.GAMESTATUS_PLAY || status == GameData.GAMESTATUS_CANG)
        {
            // Slides the seat wrapper to its local origin over 1.5 seconds, but only when the game
            // is in the play or cang phase.
            iTween.MoveTo(this.m_Wrap, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 1.5f));
        }
    }

    /// <summary>
    /// 游戏结算
    /// </summary>
    /// <param name="GE"></param>
    private void OnGameEnd(ArrayList GE)
    {      
        // Clears only the banker and ready markers at settlement; the score and cang count stay
        // until the next score message or ready event.
        SetBankUser(false);
		SetReady(false);
    }

    /// <summary>
    /// 游戏准备开始
    /// </summary>
	private void OnGameReady()
	{
        m_CangNumber.text = "0";
	}

	/// <summary>
	/// 游戏开始（疯狂抢庄)
	/// </summary>
	/// <param name="wBankerUser"></param>
	private void OnGameStartCang(ushort wBankerUser)
	{
        // 没有菜牌算法，都通知庄家
        SetBankUser(wBankerUser);
        iTween.MoveTo(this.m_Wrap, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 1.5f));
	}
    /// <summary>
    /// 游戏开始
    /// </summary>
    /// <param name="cmd"></param>
    private void OnGameStartPlay(CmdHuapai.CMD_S_GameStartPlay cmd)
    {
        SetBankUser(cmd.wBankerUser);
        iTween.MoveTo(m_Wrap, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 1.5f));
    }

	/// <summary>
	/// Sit events are handled by every seat: each seat first refreshes itself from the table
	/// through SetOtherPlayer, then claims the sitting user only if that user's chair maps to this
	/// seat. All other statuses apply only when the user id already equals UserID.
	/// </summary>
	public void OnUserStatus(CMD_GR_UserStatus status)
	{
		switch (status.cbUserStatus)
		{
			case (byte)USER_STATUS.US_SIT://坐下
                this.SetOtherPlayer();

				GamePlayer sitPlayer = RoomManager.Instance.GetPlayer(status.dwUserID);
				if (sitPlayer == null)
				{
					return;
				}

                // A sit message without a valid table or chair cannot be mapped to a seat, so it
                // is ignored.
                if (status.wTableID == Macro.INVALID_TABLE || status.wChairID == Macro.INVALID_CHAIR)
                {
                    return;
                }

				// Example: if GetPlayerChair maps server chair 2 to seat 1, only the view whose
				// ChairID is 1 goes on to PlayerSit.
				int chairid = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(DataManager.Instance.GameData.meChairID, status.wChairID);
                if (chairid != this.ChairID)
                {
                    return;
                }
				PlayerSit(sitPlayer);
                Log.Debug(string.Format("GamePlayerView: UserID={0}, Chair={1}", UserID, ChairID));
				break;
			case (byte)USER_STATUS.US_FREE://起来
			case (byte)USER_STATUS.US_NULL:
                if (status.dwUserID != UserID)
                {
                    return;
                }
                // 用户信息
                UserID = 0;
                this.SetWrap(false);
                // Only the local user's own stand-up can change the scene; when any other player
                // stands, their seat is simply emptied.
                if (status.dwUserID == DataManager.Instance.UserData.userID)
                {
                    if (BaoFangManager.m_CurRound <= 1 && DataManager.Instance.GameData.GameStatus == GameData.GAMESTATUS_FREE &&
                        DataManager.Instance.GameData.meChairID != 0)//不是房主且在一局游戏前就起来了就退出房间
                    {
                        Application.LoadLevel("Main");
                    }                   
                }     
				break;
			case (byte)USER_STATUS.US_READY://准备
                if (status.dwUserID != UserID)
                {
                    return;
                }
				SetReady(true);
                // Chair 0 is treated as the room master's chair, so a ready or playing status from
                // that chair also shows the master badge.
                if (status.wChairID == 0)
                {
                    SetRoomMaster(true);
                }
				break;
            case (byte)USER_STATUS.US_PLAYING:
                if (status.dwUserID != UserID)
                {
                    return;
                }
                SetReady(false);
                if (status.wChairID == 0)
                {
                    SetRoomMaster(true);
                }
				break;
            case (byte)USER_STATUS.US_OFFLINE://离线
                break;
		}
	}

	private void OnUSerCome(GamePlayer player)
	{
        if (player.cbUserStatus == (byte)USER_STATUS.US_NULL ||
            player.cbUserStatus == (byte)USER_STATUS.US_FREE)
        {
            return;
        }
        if (player.wTableID == m_GameData.meTableID)
        {
            PlayerSit(player);
        }
	}

    /// <summary>
    /// The score array is indexed by server chair, and each index is mapped to a seat so that only
    /// this seat's entry is shown. Example: with four entries, where chair 3 maps to this ChairID,
    /// lTotalScore[3] is displayed.
    /// </summary>
    private void OnUserScore(byte[] data)
    {
        CmdBaofang.CMD_S_PlayerScore cmdScore = new CmdBaofang.CMD_S_PlayerScore();
        cmdScore.Init(data);

        IGameLogic iLogic = (IGameLogic)Global.CurrGameLogic;
        for (int i = 0; i < cmdScore.lTotalScore.Length; i++)
        {
            if (iLogic.GetPlayerChair(m_GameData.meChairID, i) == m_ChairID)
            {
                SetScore(cmdScore.lTotalScore[i]);
            }
        }
    }

    /// <summary>
    /// 下载头像完成
    /// </summary>
    /// <param name="userid"></param>
    private void OnDownLoadFinish(uint userid)
    {
        // Every seat hears every avatar-download completion; only the seat showing that user loads
        // the image into its head texture.
        if (userid == UserID)
        {
            StartCoroutine(DownLoadManager.Instance.WaitLoadByID(userid, m_HeadImg));
        }
    }

	private void PlayerSit(GamePlayer player)
	{
        // Re-sitting the same user while the wrapper is visible keeps the current avatar.
        // Otherwise the head is reset to a default texture and a new download starts, and its
        // completion arrives later as Common_Event_DownLoadFace_Finish.
        if ((UserID == player.dwUserID) && m_Wrap.activeSelf)
        {
        }
        else
        {
            UserID = player.dwUserID;
            m_HeadImg.GetComponent<UITexture>().mainTexture = (Texture)Resources.Load("Sprites/Texture/MT00") as Texture2D;
            DownLoadManager.Instance.StartDownLoadFace(UserID, player.szFaceUrl);
        }
        // room master
        if (player.wChairID == 0)//房主
        {
            SetRoomMaster(true);
        }

        SetWrap(true);
        UserID = player.dwUserID;
		SetName(Utility.GetPlatfromEncodingString(player.szName));
        m_CangNumber.transform.parent.gameObject.SetActive(true);
		m_HeadImg.SetActive(true);

	}

    /// <summary>
    /// Walks every chair of the local table except the local player's own, maps each chair to a
    /// seat index and fills this seat when it matches, so players who are already seated appear
    /// whenever any sit event arrives. Does nothing if the table is not found.
    /// </summary>
    private void SetOtherPlayer()
    {
        GameTable table = RoomManager.Instance.GetTable(m_GameData.meTableID);
        if (table == null)
        {
            return;
        }
        for (int i = 0; i < table.ChairCount; i++)
        {
            if (i == m_GameData.meChairID)
            {
                continue;
            }
            int chair = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(m_GameData.meChairID, i);
            Log.Debug(string.Format("chair={0},ChairID={1}", chair, ChairID));
            if (chair != ChairID)
            {
                continue;
            }
            GamePlayer onePlayer = table.GetPlayer(i);
            if (onePlayer != null)
            {
                PlayerSit(onePlayer);
            }
        }
    }

    /// <summary>
    /// Uses the same chair-to-seat mapping as OnUserScore; the count for this seat's chair replaces
    /// the label text, which OnGameReady resets to 0.
    /// </summary>
    private void OnGameCangInfo(CmdHuapai.CMD_CANG_INFO cmd)
    { 
        IGameLogic iLogic = (IGameLogic)Global.CurrGameLogic;
        for (int i = 0; i < cmd.cbUserCangCount.Length; i++)
        {
            if (iLogic.GetPlayerChair(m_GameData.meChairID, i) == ChairID)
            {
                m_CangNumber.text = cmd.cbUserCangCount[i].ToString();
            }
        }
    }

	/// <summary>
	/// 玩家操作的结果1
	/// </summary>
	/// <param name="data"></param>
	private void OnOperateResult(ArrayList data)
	{

	}

	private void OnReadyClick()
	{
        // A ready click from the settlement panel clears the banker marker before the next hand.
        SetBankUser(false);
	}
    private void OnChangeTable()
    {
        SetReady(false);
    }

	#region 下面是设置玩家信息


	public void SetName(string playerName)
	{
		m_Nickname.text = playerName;
	}
    public void SetScore(long money)
    {
        m_Score.text = money.ToString();
    }
	public void SetReady(bool ready)
	{
		m_Ready.SetActive(ready);
	}

	public void SetRoomMaster(bool show)
	{
		m_RoomMaster.SetActive(show);
	}

	public void SetWrap(bool show)
	{
		m_Wrap.SetActive(show);
	}

	private void SetBankUser(bool bankuser)
	{
		m_BankUser.SetActive(bankuser);
	}

    /// <summary>
    /// Shows the banker marker when the banker's chair maps to this seat, and skips an empty seat
    /// (UserID 0) or an invalid ChairID. This overload only turns the marker on; OnGameEnd and
    /// OnReadyClick turn it off.
    /// </summary>
    public void SetBankUser(int bankUser)
    {
        if (UserID <= 0 || ChairID == Macro.INVALID_CHAIR)
        {
            return;
        }

        int chairid = ((IGameLogic)Global.CurrGameLogic).GetPlayerChair(m_GameData.meChairID, bankUser);
        if (chairid == this.ChairID)
        {
            this.SetBankUser(true);
        }
    }

    private void SetUserOffline(bool show)
    {
        m_UserOffline.SetActive(show);
    }

    /// <summary>
    /// The head mask is shown while that user's socket is disconnected and hidden again on return,
    /// but only in the seat whose UserID matches the id.
    /// </summary>
    private void ShowHeadMask(uint userID)
    {
        Debug.LogWarning("userID:" + userID+",UserID:"+UserID);
        if (userID == UserID)
        {
            m_HeadObject.SetActive(true);
        }
    }

    private void HideHeadMask(uint userID)
    {
        Debug.LogWarning("userID1:" + userID + ",UserID1:" + UserID);
        if (userID == UserID)
        {
            m_HeadObject.SetActive(false);
        }
    }

	#endregion

	#endregion
}
