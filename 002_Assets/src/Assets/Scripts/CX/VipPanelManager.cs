/*
 * Runs a VIP panel with five tabs and a form for transferring diamonds. Start hooks each assigned
 * button to its handler and shows the current diamond count from DataManager. A transfer takes two
 * HTTP steps. First, btn_OKOnClick checks the three inputs and looks up the target ID through
 * Accounts.aspx. Next, NameHttpFinish shows a confirmation box with the returned name, and its
 * confirm callback SendTransfer posts to TransferHP.aspx; HttpFinish then applies the result. The
 * entered values are kept in fields between these calls, so the confirm step sends exactly what
 * was read when OK was pressed.
 */
using System;
using LitJson;
using System.Collections.Generic;
using log4net;
using UnityEngine;

public class VipPanelManager : MonoBehaviour
{
    public GameObject btn_Cancel;
    public GameObject btn_OK;
    public GameObject btn_Log;
    public GameObject lb_Daimod;
    public GameObject InputID;
    public GameObject InputPass;
    public GameObject InputCount;
    public GameObject PayPanel;
    public GameObject HostPanel;
    public GameObject DiaCountPanel;
    public GameObject GetRewardPanel;
    public GameObject UserPanel;
    public GameObject btn_Pay;
    public GameObject btn_Host;
    public GameObject btn_DiaCount;
    public GameObject btn_GetReward;
    public GameObject btn_User;
    public GameObject Grid;  //房主列表的父级对象

    /// <summary>
    /// Captured by btn_OKOnClick and reused unchanged by the confirmation text and by SendTransfer,
    /// so editing the inputs after pressing OK does not change what is sent.
    /// </summary>
    private string idValue;
    private string passValue;
    private string countValue;

    /// <summary>
    /// Parsed from countValue in SendTransfer and subtracted from the local diamond total only when
    /// HttpFinish sees code 0; it is 0 when the text is not an integer.
    /// </summary>
    private int TranDaimodCount;  //玩家转出的钻石

    // Use this for initialization
    void Start()
    {
        // Each hookup is guarded, so an unassigned button gets no click handler.
        if (btn_Cancel != null)
        {
            UIEventListener.Get(btn_Cancel).onClick = btn_CancelOnClick;
        }

        if (btn_OK != null)
        {
            UIEventListener.Get(btn_OK).onClick = btn_OKOnClick;
        }

        if (btn_Log != null)
        {
            UIEventListener.Get(btn_Log).onClick = btn_LogOnClick;
        }
        // 购房卡Btn事件
        if (btn_Pay != null)
        {
            UIEventListener.Get(btn_Pay).onClick = btn_PayOnClick;
        }
        // 房主管理Btn事件
        if (btn_Host != null)
        {
            UIEventListener.Get(btn_Host).onClick = btn_HostOnClick;
        }
        // 房卡统计Btn事件
        if (btn_DiaCount != null)
        {
            UIEventListener.Get(btn_DiaCount).onClick = btn_DiaCountOnClick;
        }
        // 领取房卡
        if (btn_GetReward != null)
        {
            UIEventListener.Get(btn_GetReward).onClick = btn_GetRewardOnClick;
        }
        //世界玩家管理Btn事件
        if (btn_User != null)
        {
            UIEventListener.Get(btn_User).onClick = UserEvent;
        }


        // Reads the diamond count once at start, and HttpFinish refreshes it after each transfer
        // reply. DataManager.Instance.UserData must already exist; DataManager creates it in its
        // own Start.
        lb_Daimod.GetComponent<UILabel>().text=DataManager.Instance.UserData.Diamond.ToString();

    }

    //取消事件处理
    void btn_CancelOnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        UIManage.Instance.HidePanel(gameObject);
    }

    //转账确认后发送请求
    void SendTransfer(GameObject go)
    {
        // Confirm callback of the message box opened in NameHttpFinish. It first removes that box
        // by finding the clone by name, so the name must match the instantiated prefab.
        NGUITools.Destroy(GameObject.Find("MessageBox(Clone)"));

        // TryParse leaves TranDaimodCount at 0 for text like "12a", but the raw countValue string,
        // not the parsed number, is what gets posted below.
        int.TryParse(countValue, out TranDaimodCount);
        string url = Define.Web_server+"/webservice/TransferHP.aspx";
        Dictionary<string, string> reqParams = new Dictionary<string, string>();
        reqParams.Add("FromUserID", DataManager.Instance.UserData.userID.ToString());
        reqParams.Add("ToUserID", idValue);
        reqParams.Add("TransferDiamond", countValue);
        // Only the output of MD5Tool.Encrypt is posted, not the typed text. The sender is
        // identified by the user ID and token from DataManager.
        reqParams.Add("PassWord", MD5Tool.Encrypt(passValue));
        reqParams.Add("FromToken", DataManager.Instance.UserData.token);

        // The reply is handled by HttpFinish, which updates the local balance and label.
        HttpManage.Instance.Post(url, reqParams, HttpFinish);
    }

    //确定事件处理
    void btn_OKOnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        // All three inputs are read before any check. The checks then run in the order ID, count,
        // password, and only the first missing one is reported.
        idValue = InputID.GetComponent<UIInput>().value;
        passValue = InputPass.GetComponent<UIInput>().value;
        countValue = InputCount.GetComponent<UIInput>().value;

        if (string.IsNullOrEmpty(idValue))
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入要转账的玩家账号", true, "确定", null);
            return;
        }
        if (string.IsNullOrEmpty(countValue))
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入充值数量", true, "确定", null);
            return;
        }

        if (string.IsNullOrEmpty(passValue))
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入银行密码", true, "确定", null);
            return;
        }

        // Only presence is checked so far; the count is not parsed until SendTransfer.
        string url = Define.Web_server+"/webservice/Accounts.aspx";

        //发协议之前先搜索确定玩家ID
        Dictionary<string, string> reqParams = new Dictionary<string, string>();
        reqParams.Add("userid", idValue);

        // A lookup by target ID only. Nothing is transferred until the user confirms the box that
        // NameHttpFinish shows.
        HttpManage.Instance.Get(url, reqParams, NameHttpFinish);

    }

    //日志管理
    void btn_LogOnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        UIManage.Instance.HidePanel(gameObject);
        // Loads the log prefab from Resources and adds a new instance under the scene object named
        // "UI Root" on each click.
        GameObject tempLog = Resources.Load("Prefabs/UI/VIP/DiamodLogPanel") as GameObject;
        tempLog = NGUITools.AddChild(GameObject.Find("UI Root"), tempLog);
    }

    //购房卡事件处理
    void btn_PayOnClick(GameObject go)
    {
        // The five tab handlers share one pattern. The chosen button gets sprite "sound_on", the
        // other four get "sound_off", and only the matching panel stays active. Adding a tab means
        // updating all five handlers.
        SoundManager.Instance.PlayButtonSound();
        btn_DiaCount.GetComponent<UISprite>().spriteName = "sound_off";
        btn_GetReward.GetComponent<UISprite>().spriteName = "sound_off";
        btn_Pay.GetComponent<UISprite>().spriteName = "sound_on";
        btn_Host.GetComponent<UISprite>().spriteName = "sound_off";
        btn_User.GetComponent<UISprite>().spriteName = "sound_off";

        UserPanel.SetActive(false);
        PayPanel.SetActive(true);  //购房卡界面
        HostPanel.SetActive(false);
        DiaCountPanel.SetActive(false);
        GetRewardPanel.SetActive(false);
    }

    //房主管理Btn
    void btn_HostOnClick(GameObject go)
    {
        SoundManager.Instance.PlayButtonSound();
        btn_DiaCount.GetComponent<UISprite>().spriteName = "sound_off";
        btn_Pay.GetComponent<UISprite>().spriteName = "sound_off";
        btn_Host.GetComponent<UISprite>().spriteName = "sound_on";
        btn_GetReward.GetComponent<UISprite>().spriteName = "sound_off";
        btn_User.GetComponent<UISprite>().spriteName = "sound_off";

        UserPanel.SetActive(false);
        DiaCountPanel.SetActive(false);
        PayPanel.SetActive(false);
        HostPanel.SetActive(true);  //房主界面
        GetRewardPanel.SetActive(false);
        // An empty Grid is taken to mean the host list has not been loaded, so the search runs
        // only on the first visit. Clearing Grid's children makes the next click search again.
        if (Grid.transform.childCount == 0) //防止重复加载
        {
            HostPanel.GetComponent<HostPanelManager>().StartSearch((int)SearchHostEnum.allHost);  //搜索房主信息
        }
    }

    //房卡统计
    void btn_DiaCountOnClick(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        btn_Pay.GetComponent<UISprite>().spriteName = "sound_off";
        btn_Host.GetComponent<UISprite>().spriteName = "sound_off";
        btn_DiaCount.GetComponent<UISprite>().spriteName = "sound_on";
        btn_GetReward.GetComponent<UISprite>().spriteName = "sound_off";
        btn_User.GetComponent<UISprite>().spriteName = "sound_off";

        UserPanel.SetActive(false);
        PayPanel.SetActive(false);
        HostPanel.SetActive(false);
        DiaCountPanel.SetActive(true);  //房卡统计界面
        GetRewardPanel.SetActive(false);
    }
    //领取房卡
    void btn_GetRewardOnClick(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        btn_Pay.GetComponent<UISprite>().spriteName = "sound_off";
        btn_Host.GetComponent<UISprite>().spriteName = "sound_off";
        btn_DiaCount.GetComponent<UISprite>().spriteName = "sound_off";
        btn_User.GetComponent<UISprite>().spriteName = "sound_off";
        btn_GetReward.GetComponent<UISprite>().spriteName = "sound_on";

        UserPanel.SetActive(false);
        PayPanel.SetActive(false);
        HostPanel.SetActive(false);
        DiaCountPanel.SetActive(false);
        GetRewardPanel.SetActive(true);  //领取房卡
    }

    //世界玩家管理btn
    void UserEvent(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        btn_Pay.GetComponent<UISprite>().spriteName = "sound_off";
        btn_Host.GetComponent<UISprite>().spriteName = "sound_off";
        btn_DiaCount.GetComponent<UISprite>().spriteName = "sound_off";
        btn_GetReward.GetComponent<UISprite>().spriteName = "sound_off";
        btn_User.GetComponent<UISprite>().spriteName = "sound_on";

        PayPanel.SetActive(false);
        HostPanel.SetActive(false);
        DiaCountPanel.SetActive(false);
        GetRewardPanel.SetActive(false);
        UserPanel.SetActive(true);
        // Unlike the host tab, SearchUser is called with 1 on every click, with no check for data
        // already loaded.
        UserPanel.GetComponent<HostUserManager>().SearchUser(1);
    }

    //钻石转账数据处理
    void HttpFinish(bool success, string content)
    {
        // Hides the loading indicator whether or not the request succeeded.
        UIManage.Instance.HideLoading();
        if (success)
        {
            JsonData jd = JsonMapper.ToObject(content);

            // Code 0 means the transfer went through. The local total drops by TranDaimodCount
            // (for example, 100 minus a parsed 30 gives 70), a login server reconnect and a user
            // info request follow, and the form is cleared. On any other code the inputs stay
            // filled.
            if ((int)jd["code"] == 0)
            {
                DataManager.Instance.UserData.Diamond = DataManager.Instance.UserData.Diamond - TranDaimodCount;
                SocketManage.Instance.ConnectLoginServer();
                SendUtilsPlatform.SendRequestUserInfo();

                InputID.GetComponent<UIInput>().value = string.Empty;
                InputPass.GetComponent<UIInput>().value = string.Empty;
                InputCount.GetComponent<UIInput>().value = string.Empty;
            }

            // Runs for any code, so the label refresh and the server's msg alert appear after both
            // acceptance and rejection.
            lb_Daimod.GetComponent<UILabel>().text = DataManager.Instance.UserData.Diamond.ToString();
            UIManage.Instance.ShowAlert(string.Empty, (string)jd["msg"], true, "确定", null);
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "请求服务器失败，请稍后再试", true, "确定", null);
        }
    }


    //获得玩家昵称
    private void NameHttpFinish(bool success, string content)
    {
        if (success)
        {
            JsonData jd = JsonMapper.ToObject(content);

            // On code 0 the msg field carries the target player's name, which goes into the
            // confirmation text with idValue and countValue. On other codes msg is shown as the
            // error.
            if ((int)jd["code"] == 0)
            {
                string name = (string)jd["msg"];

                // SendTransfer runs only if the user confirms this box.
                UIManage.Instance.ShowMessageBox(string.Empty, "你确认要给玩家：\n '" + name + "' (id = " + idValue + ") \n转" + countValue + "个钻石吗？", SendTransfer, null);
            }
            else
            {
                UIManage.Instance.ShowAlert(string.Empty, (string)jd["msg"], true, "确定", null);
            }
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "请求服务器失败，请稍后再试", true, "确定", null);
        }

    }

}
