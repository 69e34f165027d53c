/*
 * Panel for binding to a QunZhu by ID. The bind button checks the input and sends an HTTP GET to
 * the web server's Bdadmin.aspx. It passes the entered ID, the user's ID, type "2" and the user's
 * token. HttpFinish shows the server's message and destroys the panel, and the exit button
 * destroys it directly.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class BindQunZhuManager : MonoBehaviour {
    public GameObject btn_Bind;
    public GameObject btn_Exit;
    public UIInput Input_QunZhu;
    public UIInput Input_MyOwer;
	// Use this for initialization
	void Start () {
        if (btn_Bind != null)
        {
            UIEventListener.Get(btn_Bind).onClick = BindEvent;
        }
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = (GameObject go) =>
            {
                NGUITools.Destroy(gameObject);
            };
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void BindEvent(GameObject btn)
    {
        // An empty input shows an alert and sends no request.
        if (Input_QunZhu.value == string.Empty || Input_QunZhu.value == null)
        {
            UIManage.Instance.ShowAlert(string.Empty, "请输入群主ID", true);
            return;
        }
        
        Dictionary<string, string> param = new Dictionary<string, string>();
        string path = Define.Web_server + "/webservice/Bdadmin.aspx";
        param.Add("admin_userid", Input_QunZhu.value);
        param.Add("userid", DataManager.Instance.UserData.userID.ToString());
        param.Add("type", "2");
        param.Add("FromToken", DataManager.Instance.UserData.token);
        // HttpFinish receives the result; the panel stays open until the reply arrives.
        HttpManage.Instance.Get(path, param, HttpFinish);
    }

    void HttpFinish(bool success, string content)
    {
        // On a failed request the alert includes the returned content and the panel stays open for
        // another try.
        if (!success)
        {
            UIManage.Instance.ShowAlert(string.Empty, "网络太差，绑定群主失败，请稍候再试！www download fail."+content, true);
            return;
        }
        // The reply must be JSON with an integer "code" and a "msg"; a missing field throws before
        // the alert.
        JsonData jd = JsonMapper.ToObject(content);
        // Any successful reply reconnects to the login server and requests user info, whatever the
        // code; only code 0 also refreshes the diamond count.
        SocketManage.Instance.ConnectLoginServer();
        SendUtilsPlatform.SendRequestUserInfo();
        if ((int)jd["code"] == 0)
        {
            //绑定成功更新钻石显示
            UserPanelManager.Instance.UpdataDiamondCount();
        }
        //绑定群主
        UIManage.Instance.ShowAlert(string.Empty, jd["msg"].ToString(), true);
        NGUITools.Destroy(gameObject);
    }
}
