/*
 * Watches the game-server connection during play and drives reconnection. A heartbeat sends a
 * detect packet every 5 seconds. If no reply cancels the pending reconnect within 8 seconds, the
 * manager masks the screen, reconnects, and allows 20 seconds for logon to finish before offering
 * an exit. A successful connection sends the logon request, a finished logon either reports the
 * seat back or offers an exit, and scene data removes the mask. The timers are Unity Invoke calls
 * by method name, so those methods must keep their names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameSceneManager : MonoBehaviour, ICommand
{
    private static GameSceneManager _instance;
    public static GameSceneManager Instance { get { return _instance; } }

    public GameObject GameMask;

    Coroutine cor;

    int m_TryCount;

    private string[] m_Messages = new string[]
	{
        "Socket_Event_OnConnect_Success",
        "Socket_Event_OnConnect_Fail",
		"MDM_GR_LOGON_SUB_GR_LOGON_FINISH",
		"MDM_GF_FRAME_SUB_GF_SCENE",
		"MDM_GR_LOGON_SUB_GR_DETECT_SOCKET",
	};
	void Awake()
	{
        _instance = this;
		MessageEvent.Instance.RegMultiCmd(this, m_Messages);
	}
	
	// Use this for initialization
	void Start () 
	{
        InvokeRepeating("CheckNet", 1, 5);
	}

    void OnGUI()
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
            case "Socket_Event_OnConnect_Success":
                // The logon request goes out as soon as the socket connects; its completion
                // arrives as MDM_GR_LOGON_SUB_GR_LOGON_FINISH.
                SocketManage.Instance.SendData(CmdGame.MDM_GR_LOGON, CmdGame.SUB_GR_LOGON_USERID, RoomManager.Instance.LoginGameServerData(333), true);
                break;
            case "Socket_Event_OnConnect_Fail":
                break;
            case "MDM_GR_LOGON_SUB_GR_LOGON_FINISH":
                UserLogonFinish();
                break;
			case "MDM_GF_FRAME_SUB_GF_SCENE":   // 状态场景数据
                SetGameMask(false);
				break;
			case "MDM_GR_LOGON_SUB_GR_DETECT_SOCKET":
                OnDetectSocket();
				break;
		}
		
	}

    private void CheckNet()
    {
        // Only one detect probe is outstanding at a time: while ConnectAgain is pending, further
        // heartbeats send nothing.
        if (!IsInvoking("ConnectAgain"))
        {
            SocketManage.Instance.SendCmd(CmdGame.MDM_GR_LOGON, CmdGame.SUB_GR_DETECT_SOCKET, true);
            Invoke("ConnectAgain", 8);
        }
    }

	/// <summary>
	/// 重新连接
	/// </summary>
	private void ConnectAgain()
	{
        // Reconnection is skipped while GameChatPanelManager has an instance; since ConnectAgain
        // is then no longer pending, the next heartbeat probes again.
        if (GameChatPanelManager.Instance == null)
        {
            SetGameMask(true);
            this.LoginGameServer();
            if (!IsInvoking("ConnectedFaild"))
            {
                Invoke("ConnectedFaild", 20);
            }
        }       
	}


	private void UserLogonFinish()
	{
        // A completed logon cancels the 20-second failure prompt.
        if (IsInvoking("ConnectedFaild"))
        {
            CancelInvoke("ConnectedFaild");
        }
		
		GamePlayer player = RoomManager.Instance.GetPlayer(DataManager.Instance.UserData.userID);
        // The player must still hold a valid table and chair to rejoin; otherwise the disconnect
        // prompt appears.
        if (player.wChairID != Macro.INVALID_CHAIR && player.wTableID != Macro.INVALID_TABLE)
        {
            MessageEvent.Instance.SendMessage("Game_Event_Send_SitSuccess", null);
        }
        else
        {
            UIManage.Instance.ShowMessageBox(string.Empty, "断开连接！", ExitGame, ExitGame);
        }
	}

    /// <summary>
    /// Both message-box buttons run this teardown: hide the box and the mask, close the game
    /// socket, reconnect to the login server and return to Main.
    /// </summary>
    private void ExitGame(GameObject go)
    {
        UIManage.Instance.HideMessageBox();  
        SetGameMask(false);
        SocketManage.Instance.CloseSoket();
        SocketManage.Instance.ConnectLoginServer();
        Application.LoadLevel("Main");
    }

    private void ConnectedFaild()
    {
        UIManage.Instance.ShowMessageBox(string.Empty, "断开连接", ExitGame, ExitGame);
    }

    /// <summary>
    /// 显示或隐藏mask遮罩
    /// </summary>
    /// <param name="v"></param>
    private void SetGameMask(bool v)
    {
        if (GameMask != null)
        {
            GameMask.SetActive(v);
        }

    }
    private void LoginGameServer()
    {
        SocketManage.Instance.ConnectGameServer();
    }
	private void OnDetectSocket()
	{
        if (IsInvoking("ConnectAgain"))
        {
            CancelInvoke("ConnectAgain");
        }
	}

    private void ConnectOSSServer()
    {
      
            StartCoroutine(GetServerIP());
        
    }
    IEnumerator GetServerIP()
    {
        // Integer division picks the server list; for example, room 35012 gives list 3.
        int serverNum = BaoFangManager.m_RoomID / 10000;
        WWW www = new WWW("http://servers.example/357/gameserver_" + serverNum + ".txt");
        yield return www;
        string dectyip = galbeto.CryptoHelper.DecryptDes(www.text, "CHANGEME");
        string ip = string.Empty;
        // A '|' separated list is used one entry per run: m_TryCount picks the entry, and while
        // entries remain, ConnectOSSServer is scheduled again after 5 seconds. With three entries
        // the runs use entries 0, 1 and 2, then stop scheduling.
        if (dectyip.Contains("|"))
        {
            string[] ips = dectyip.Split('|');
            ip = ips[m_TryCount++];
            if (m_TryCount < ips.Length)
            {
                Invoke("ConnectOSSServer", 5);
            }

        }
        else
        {
            ip = dectyip;
        }

        Global.GameRoomIP = ip;
        SocketManage.Instance.ConnectGameServer();
    }
}
