/*
 * Keeps the current room ID and round number in static fields, so any code can read them. They are
 * updated from the two game-server messages that this component registers for in Start and
 * unregisters in OnDestroy. GotyeManager.Update watches m_RoomID to know when a voice room can be
 * entered.
 */
using UnityEngine;

/// <summary>
/// 包房数据：当前局数、房间号（由游戏服务器的房号和局数消息更新）
/// </summary>
public class BaoFangManager : MonoBehaviour, ICommand
{
    public static int m_CurRound;
    public static int m_RoomID;

    private string[] m_Events = new string[] {
        "MDM_GF_GAME_SUB_S_SHARE_SERVER_ID",
        "MDM_GF_GAME_SUB_S_ROUND_DATA"};

    void Start()
    {
        MessageEvent.Instance.RegMultiCmd(this, m_Events);
    }

    void OnDestroy()
    {
        if (MessageEvent.Instance != null)
        {
            MessageEvent.Instance.RemoveMultiCmd(this, m_Events);
        }
    }

    public void Execute(Message msg)
    {
        switch (msg.Name)
        {
            case "MDM_GF_GAME_SUB_S_SHARE_SERVER_ID":
                CmdBaofang.CMD_S_ShareServerID roomId = new CmdBaofang.CMD_S_ShareServerID();
                // Body holds the message's raw bytes, which the command struct parses in Init.
                roomId.Init((byte[])msg.Body);
                // A repeated ID leaves the round count alone; only a different room ID resets it
                // to 0.
                if (m_RoomID != (int)roomId.dwShareServerID)
                {
                    //进入新的房间，局数重新开始
                    m_RoomID = (int)roomId.dwShareServerID;
                    m_CurRound = 0;
                }
                break;
            case "MDM_GF_GAME_SUB_S_ROUND_DATA":
                CmdBaofang.CMD_S_RoundData roundData = new CmdBaofang.CMD_S_RoundData();
                roundData.Init((byte[])msg.Body);
                m_CurRound = roundData.cbCurrentRound;
                break;
        }
    }
}
