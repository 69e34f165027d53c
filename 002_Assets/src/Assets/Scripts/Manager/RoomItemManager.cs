/*
 * Makes one lobby room tile clickable: Start shows the sprites from its RoomVO, and a click either
 * joins a randomly chosen gold server for the tile's kindID or switches the lobby to the tailor or
 * match group. A join closes the current socket, registers EventOnNetError, connects to the chosen
 * server and sends the logon packet that RoomManager builds. The net error handler unregisters
 * itself on its first call.
 */
using UnityEngine;
using System.Collections.Generic;
public class RoomItemManager : MonoBehaviour
{
    public RoomVO vo;
    public UISprite label;
    public UISprite title;
    private bool IsTouch;
    public bool tailor = false;
    public bool match = false;


    public int serverType = 0;

    void Awake()
    {

    }
    void Start()
    {
        IsTouch = false;
        UIEventListener.Get(gameObject).onClick = OnSelfClick;
        if (vo != null)
        {
       
            label.spriteName = vo.label;
            // A RoomVO with no title hides the title sprite instead of setting an empty sprite
            // name.
            if (string.IsNullOrEmpty(vo.title))
            {

                title.gameObject.SetActive(false);

            }
            else
            {

                title.spriteName = vo.title;

            }
        }

    }
    void Update()
    {

    }


    void OnSelfClick(GameObject go)
    {
        RoomManager.Instance.serverType = serverType;
        if (serverType == 2)
        {
            // Tap guard: after a join attempt IsTouch stays true, so a repeat tap only schedules
            // ResetTouchContral two seconds later and returns. The early returns for no servers or
            // a failed coin check clear it at once.
            if (IsTouch)
            {
                StartCoroutine(Utility.Wait(2f, ResetTouchContral));
                return;
            }
            IsTouch = true;
            Global.serverType = 2;
            Global.currentGameType = (GameType)vo.kindID;

            Debug.Log("dsdsafasf=" + Global.currentGameType);

            List<tagGameServer> infos = RoomManager.Instance.GetServers(GameServerType.Gold, vo.kindID);
         
            if (infos.Count == 0)
            {
                IsTouch = false;
                UIManage.Instance.ShowAlert("提示", "未开启该类别房间", true, "确定");
                return;
            }
            // Random.Range with int arguments excludes the maximum, so with 3 servers the index is
            // 0, 1 or 2.
            int index = UnityEngine.Random.Range(0, infos.Count);
            tagGameServer info = infos[index];
            if (!RoomManager.Instance.CheckEnterCoin(info.IEnterLimitScore))
            {
                IsTouch = false;
                return;
            }
            SocketManage.Instance.CloseSoket();
            EventDispatcher.addNetErrorEventHandler(EventOnNetError);
            Global.isTailor = false;
            UIManage.Instance.ShowLoading(8);
            // Stored room players are kept while changing tables and cleared for a fresh entry.
            if (DataManager.Instance!=null&&DataManager.Instance.RoomData!=null&&!Global.isChangeTable)
            {
                DataManager.Instance.RoomData.ClearPlayer();
            }
            SocketManage.Instance.Connect(Utility.Int2IP((int)info.dwServerAddr), info.wServerPort);
            Global.GameRoomIP = Utility.Int2IP((int)info.dwServerAddr);
            Global.GameRoomPort = info.wServerPort;
            SocketManage.Instance.SendData(CmdGame.MDM_GR_LOGON, CmdGame.SUB_GR_LOGON_USERID, RoomManager.Instance.LoginGameServerData(vo.kindID), true);
        }
        else if (vo.tailor)
        {
            UIManage.Instance.ShowMainGroup(MainGroup.TailorGroup);
            Global.MainUIGroupState = Global.EnumMainUIGroupState.TailorGroup;
        }
        else if (vo.match)
        {
            Global.serverType = 4;
            Global.currentGameType = (GameType)vo.kindID;
            UIManage.Instance.ShowMainGroup(MainGroup.MatchGroup);
            Global.MainUIGroupState = Global.EnumMainUIGroupState.MatchGroup;

        }
    }

    void EventOnNetError(SocketEvent netError)
    {
        UIManage.Instance.HideLoading();
        EventDispatcher.removeNetErrorEventHandler(EventOnNetError);
        // A closeScoket value of 1 is consumed here and reset to 0 with no alert. Of the handled
        // errors, only a timeout also closes the socket before alerting.
        if (Global.closeScoket == 1)
        {
            Global.closeScoket = 0;
            return;
        }
        switch (netError)
        {
            case SocketEvent.ErrorConnectTimeout:
                SocketManage.Instance.CloseSoket();
                UIManage.Instance.ShowAlert("提示", "连接超时，请稍后再试或联系客服", true, "确定");
                break;
            case SocketEvent.ErrorConnectClose:
            case SocketEvent.ConnectFailed:
                UIManage.Instance.ShowAlert("提示", "连接失败，请稍后再试或联系客服", true, "确定");
                break;
        }


    }
    private void ResetTouchContral()
    {
        IsTouch = false;
    }

}
