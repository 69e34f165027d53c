/*
 * Keeps the players of the current room in a dictionary keyed by dwUserID. Players can be looked
 * up by user ID or by table and chair, known entries can be replaced, and entries can be removed
 * or cleared. GetRoomPlayers returns the live dictionary, so a caller's changes act directly on
 * this state.
 */
using UnityEngine;
using System.Collections.Generic;

partial class RoomData
{
    private Dictionary<uint, GamePlayer> roomPlayers = new Dictionary<uint, GamePlayer>();  //房间玩家列表


    public RoomData()
    {

    }

    public Dictionary<uint, GamePlayer> GetRoomPlayers()
    {
        return roomPlayers;
    }


    //增加玩家
    public void AddPlayer(GamePlayer user)
    {
        // Dictionary.Add throws if this dwUserID is already present, so a player must be removed
        // before being added again.
        roomPlayers.Add(user.dwUserID, user);
    }


    //删除玩家,根据userid
    public void RemovePlayer(uint userID)
    {
        roomPlayers.Remove(userID);
    }

    //取值
    public GamePlayer GetPlayer(uint userID)
    {
        return roomPlayers.ContainsKey(userID) ? roomPlayers[userID] : null;
    }

    //取值
    public GamePlayer GetPlayer(ushort table, ushort chair)
    {
        // This is a linear scan that returns the first match in enumeration order, or null when
        // nobody sits at that table and chair.
        foreach (GamePlayer player in roomPlayers.Values)
        {
            if (player.wTableID == table && player.wChairID == chair)
            {
                return player;
            }
        }
        return null;
    }


    //设值
    public void SetPlayer(uint userID, GamePlayer userInfo)
    {
        // Unknown IDs are ignored rather than added, so this only replaces players already in the
        // room.
        if (roomPlayers.ContainsKey(userID))
        {
            roomPlayers[userID] = userInfo;
        }

    }

    //清空房间玩家
    public void ClearPlayer()
    {
        roomPlayers.Clear();
    }

    public int GetPlayerCount()
    {
        return roomPlayers.Count;
    }

    private void Show()
    {
        Log.Debug("-----RoomData-----" + roomPlayers.Count);
        List<uint> keys = new List<uint>(roomPlayers.Keys);
        foreach (uint userID in keys)
        {
            Log.Debug("-----RoomData-----dwUserID:" + roomPlayers[userID].dwUserID);
            Log.Debug("-----RoomData-----cbUserStatus:" + roomPlayers[userID].cbUserStatus);
        }
    }
}
