/*
 * Holds shared game-session state. RoomData and GameData are plain holders for room seat numbers
 * and game selection numbers. DataManager is a scene component that exposes its first instance
 * through Instance and holds UserData and MailData, created in Start, along with game list
 * dictionaries and a list config. It registers with MessageEvent for one bank score reply, and
 * Execute copies that reply's wealth fields into UserData. Other helpers send user info and prop
 * requests and play prop sounds.
 */
using System;
using System.Collections.Generic;
using log4net;
using UnityEngine;
using LitJson;

///------------------------------
/// <summary>
/// 房间数据初始化
/// </summary>
internal partial class RoomData
{
    public void InitRoomInfo()
    {
        // Resets to the state of being in no room. ushort.MaxValue (65535) is used as the no-table
        // and no-chair value, and LocalGameID is left unchanged.
        Quit = false;

        GameKindID = 0;

        GameID = 0;

        wTableID = ushort.MaxValue;

        wChairID = ushort.MaxValue;
    }

    public bool Quit { get; set; }
    public int GameKindID { get; set; }
    public int GameID { get; set; }
    public int LocalGameID { get; set; }
    public ushort wTableID { get; set; }
    public ushort wChairID { get; set; }
}


///-------------------------------------------
sealed partial class GameData
{
    #region Fields

    /// <summary>
    /// Plain backing fields, each starting at 0; the properties below add no checks.
    /// </summary>
    int kind = 0;
    int server = 0;
    int type = 0;
    int station = 0;
    int department = 0;

    #endregion

    #region Properties

    public int Kind
    {
        get { return kind; }

        set { kind = value; }
    }

    public int Server
    {
        get { return server; }

        set { server = value; }
    }

    public int Type
    {
        get { return type; }

        set { type = value; }
    }

    public int Station
    {
        get { return station; }

        set { station = value; }
    }

    public int Department
    {
        get { return department; }

        set { department = value; }
    }

    #endregion
}
//------------------------------------------------------
/// <summary>
/// 数据管理器
/// </summary>
public class DataManager : MonoBehaviour,ICommand
{
    #region fields
    /// <summary>
    /// Set by the first DataManager to run Awake and never cleared afterwards.
    /// </summary>
    private static DataManager _instance;
    private UserData _userData;
    private MailData _mailData;
    private static Dictionary<string, int> fb;
    /// <summary>
    /// Message names this component registers in Awake and removes in OnDestroy. Execute needs a
    /// case for each one.
    /// </summary>
    private string[] m_Messages = new string[]
	{
        "MDM_GP_BANK_SUB_GP_USER_SCORE_RETURN"
	};
    CMD_GP_ListConfig listConfig = new CMD_GP_ListConfig();

    public Dictionary<int, tagGameKind> listGameKind = new Dictionary<int, tagGameKind>();
    public Dictionary<int, List<tagGameServer>> listGameServer = new Dictionary<int, List<tagGameServer>>();
    public Dictionary<int, tagGameStation> listGameStation = new Dictionary<int, tagGameStation>();
    public Dictionary<int, tagGameType> listGameType = new Dictionary<int, tagGameType>();

    GameData gameData = new GameData();
    RoomData roomData = new RoomData();

    #endregion
    #region Properties
    public static DataManager Instance
    {
        get { return _instance; }
    }

    internal UserData UserData
    {
        get { return _userData; }
    }

    internal MailData MailData
    {
        get { return _mailData; }
    }

    public CMD_GP_ListConfig ListConfig { get { return listConfig; } set { listConfig = value; } }

    internal GameData GameData { get { return gameData; } set { gameData = value; } }
    internal RoomData RoomData { get { return roomData; } set { roomData = value; } }

    #endregion

    #region Methods
    void Awake()
    {
        // A later DataManager keeps the first as Instance but still registers itself for messages
        // below.
        if (_instance == null)
        {
            _instance = this;
        }
        MessageEvent.Instance.RegMultiCmd(this, m_Messages);
    }
    // Use this for initialization
    void Start()
    {
        Log.Debug("Data Manager Start");

        // UserData and MailData stay null until Start runs, so Instance.UserData is null for any
        // caller that runs earlier.
        _userData = new UserData();
        _mailData = new MailData();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnDestroy()
    {
        MessageEvent.Instance.RemoveMultiCmd(this, m_Messages);
    }

    public void Execute(Message message)
    {
        // Names not listed in the switch are ignored.
        switch (message.Name)
        {
            case "MDM_GP_BANK_SUB_GP_USER_SCORE_RETURN":
                EventUserInfoResurt((CMD_GP_UserScore)(message.Body));
                break;
        }
    }

    public void RequestUserInfo()
    {
        SendUtilsPlatform.SendRequestUserInfo();
    }


    #region HttpEvents
    void EventUserInfoResurt(CMD_GP_UserScore result)
    {
        UnityEngine.Debug.Log("更新财富结果");
        // Copies the bank reply field by field into the shared UserData, casting lGamePoint to
        // uint for gameGold.
        Instance.UserData.gameScore = result.lGold;
        Instance.UserData.gameGold =(uint) result.lGamePoint;
        UnityEngine.Debug.Log("result.lGamePoint = " + result.lGamePoint);
        Instance.UserData.ticketCount = result.lUserMedal;
        Instance.UserData.experience = result.lExperience;
        Instance.UserData.BankGold = result.lBankGold;
    }

    public void EventUserPropBox()
    {
        SendUtilsPlatform.SendUserProp();
    }


    /// <summary>
    /// Parses a JSON reply whose arrays[0] holds string numbers converted with Convert.ToInt32. A
    /// bad number or a missing field is caught and only logged. The info panel is refreshed only
    /// when InfomationManager.Instance exists.
    /// </summary>
    private void HttpFinish(string content)
    {
        UIManage.Instance.HideLoading();
        try
        {
            JsonData jd = JsonMapper.ToObject(content);

            if ((int)jd["code"] != 0)
            {
                UIManage.Instance.ShowAlert(string.Empty, (string)jd["msg"], true, "确定", null);
                return;
            }
            Instance.UserData.gameScore = System.Convert.ToInt32((string)jd["arrays"][0]["Score"]);
            Instance.UserData.gameGold = (uint)System.Convert.ToInt32((string)jd["arrays"][0]["GamePoint"]);
            Instance.UserData.ticketCount = System.Convert.ToInt32((string)jd["arrays"][0]["TicketCount"]);
            Instance.UserData.experience = (uint)System.Convert.ToInt32((string)jd["arrays"][0]["Experience"]);

            if (InfomationManager.Instance != null)
                InfomationManager.Instance.ResetUserInfo();
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }
    #endregion

    #region playSound
    public void PlayPropSound(int PropID)
    {

        Debug.Log("声音1");
        // The sound name is built from PropID, so 3 gives "PropSound/Prop3".
        SoundManager.Instance.PlaySound("PropSound/Prop" + PropID);
    }

    public void PlayPropMoveSound()
    {
        Debug.Log("声音2");
        SoundManager.Instance.PlaySound("PropSound/m5");
    }
    #endregion

    #endregion
}
