/*
 * Account-security panel with a real-name button and a password button. Each opens a different
 * panel or alert depending on the user's flags in DataManager.
 */
using UnityEngine;

public class IDManager : MonoBehaviour {

    public GameObject btn_RealName;

    public GameObject btn_PassWord;

    public GameObject logo;

    private static IDManager _instance;

    public static IDManager Instance 
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }
    // Use this for initialization
	void Start () {
        if (btn_RealName != null)
        {
            UIEventListener.Get(btn_RealName).onClick = CallBack_btn_RealName;
        }

        if (btn_PassWord != null)
        {
            UIEventListener.Get(btn_PassWord).onClick = CallBack_btn_PassWord;
        }

        // The logo shows only when realname is exactly 1.
        if (DataManager.Instance.UserData.realname == 1)
        {
            logo.SetActive(true);
        }

        if (Global.ServerContral < Global.ClientContral)
        {
        }
	}

    /// <summary>
    /// Opens the real-name panel unless realname is 1, in which case an alert is shown instead.
    /// </summary>
    void CallBack_btn_RealName(GameObject bt)
    {
        if (DataManager.Instance.UserData.realname != 1)
        {
            UIManage.Instance.ShowPanel("Prefabs/UI/RealName/RealName");
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "您已经成功认证过了，不需要再认证啦！", true, "确定", null);
        }
    }

    /// <summary>
    /// Checks in order. A tourist value of 1 opens ChangePassword; otherwise an empty phone number
    /// shows an alert asking to bind a phone; otherwise SetPassword opens.
    /// </summary>
    void CallBack_btn_PassWord(GameObject bt)
    {      		
        if (DataManager.Instance.UserData.tourist == 1)
		{
        UIManage.Instance.ShowPanel("Prefabs/UI/ChangePassword/ChangePassword");
		}
		else if(DataManager.Instance.UserData.dtp_user_tel==string.Empty)
        {
        	UIManage.Instance.ShowAlert("提示","您是试玩账号，若需要修改密码，请先绑定手机",true,"确定",null);
		}
		else
		{
		UIManage.Instance.ShowPanel("Prefabs/UI/ChangePassword/SetPassword");			    
		}
		
    }
}
