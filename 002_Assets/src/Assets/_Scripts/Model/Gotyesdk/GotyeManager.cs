/*
 * Runs voice chat for the current room through the Gotye SDK singleton. Login signs in with a
 * player ID. EnterRoom leaves any current room and raises a flag that Update polls until
 * BaoFangManager.m_RoomID is nonzero, then enters the voice room with that ID. StartTalk records
 * into that room for up to MaxTalkTime milliseconds, and StopTalk records whether to send. The
 * callback class sends a recording only when it ended OK, was not cancelled and sending was asked
 * for. Received messages are played and announced only when addressed to the current room by a
 * player at the same table.
 */
using gotye;
using UnityEngine;

/// <summary>
/// 亲加语音管理：以玩家ID登录，进入以房号命名的语音房间，按住说话、松开发送，收到同桌玩家的语音时播放并提示
/// </summary>
public class GotyeManager : MonoBehaviour
{
    private static GotyeManager _instance;

    //最长录音时间（毫秒）
    private const int MaxTalkTime = 60000;

    //当前语音房间
    private GotyeRoom m_Room;

    //等待房号后进入语音房间
    private bool m_WaitEnterRoom;

    //停止录音后是否发送
    private bool m_SendTalk;

    public static GotyeManager Instance
    {
        get { return _instance; }
    }

    public GotyeAPI api
    {
        get { return GotyeAPI.GetInstance(); }
    }

    void Awake()
    {
        _instance = this;
        // Each Awake replaces the SDK callback object, and the callbacks reach state through
        // Instance, so they act on whichever manager woke last.
        api.delegateImpl = new VoiceDelegate();
    }

    void Update()
    {
        // Polling covers a room ID that arrives after EnterRoom; the flag is cleared first so the
        // room is entered once per EnterRoom call.
        if (m_WaitEnterRoom && BaoFangManager.m_RoomID != 0)
        {
            m_WaitEnterRoom = false;
            m_Room = new GotyeRoom(BaoFangManager.m_RoomID);
            api.EnterRoom(m_Room);
        }
    }

    /// <summary>
    /// 以玩家ID登录语音服务
    /// </summary>
    public void Login(string userID)
    {
        api.Login(userID, null);
    }

    /// <summary>
    /// 进入当前包房的语音房间（房号未知时等到收到房号）
    /// </summary>
    public void EnterRoom()
    {
        LeaveRoom();
        m_WaitEnterRoom = true;
    }

    public void LeaveRoom()
    {
        m_WaitEnterRoom = false;
        if (m_Room != null)
        {
            api.LeaveRoom(m_Room);
            m_Room = null;
        }
    }

    public void ClearCache()
    {
        api.ClearCache();
    }

    /// <summary>
    /// 开始录音
    /// </summary>
    public void StartTalk()
    {
        if (m_Room == null)
        {
            Debug.Log("未进入语音房间，不能录音");
            return;
        }
        // Cleared so that a recording is sent only if StopTalk(true) comes after this start.
        m_SendTalk = false;
        api.StartTalk(m_Room, false, MaxTalkTime);
    }

    /// <summary>
    /// 停止录音：send为true时发送录音，false时取消
    /// </summary>
    public void StopTalk(bool send)
    {
        // Set before api.StopTalk because onStopTalk reads it to choose between sending and
        // dropping the recording.
        m_SendTalk = send;
        api.StopTalk();
    }

    /// <summary>
    /// 语音服务的回调
    /// </summary>
    private class VoiceDelegate : GotyeDelegateImp
    {
        public override void onLogin(GotyeStatusCode code, GotyeUser user)
        {
            Debug.Log("语音登录：" + code);
        }

        public override void onEnterRoom(GotyeStatusCode code, GotyeRoom room)
        {
            Debug.Log("进入语音房间：" + code);
        }

        public override void onStopTalk(GotyeStatusCode code, bool canceled, GotyeMessage message)
        {
            if (code == GotyeStatusCode.CodeOK && !canceled && message != null
                && Instance != null && Instance.m_SendTalk)
            {
                Instance.api.SendMessage(message);
            }
        }

        public override void onReceiveMessage(GotyeMessage message)
        {
            if (Instance == null || Instance.m_Room == null || message.Sender == null
                || message.Receiver == null || message.Receiver.Id != Instance.m_Room.Id)
            {
                return;
            }
            if (RoomManager.Instance.IsOnSameTable(message.Sender.Name))
            {
                Instance.api.PlayMessage(message);
                MessageEvent.Instance.SendMessage("Game_Event_Show_UserChat", message.Sender.Name);
            }
        }
    }
}
