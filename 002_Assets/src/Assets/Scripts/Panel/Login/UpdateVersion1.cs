/*
 * Handles a version-update prompt with two buttons. Updating starts a package download from the
 * static addrUrl. Declining hides the panel and sends the "Common_Event_Check_VerSion" message.
 */
using UnityEngine;

public class UpdateVersion1 : MonoBehaviour 
{
    public GameObject UpdateNow;
    public GameObject DontUpdate;
    private static UpdateVersion1 _instance;
    public static UpdateVersion1 Instance
    {
        get { return _instance; }
    }
    void Awake()
    {
        // Only the first instance to wake is kept as Instance.
        if (_instance == null)
        {
            _instance = this;
        }
    }
	void Start () 
    {
        if (UpdateNow != null)
        {
            UIEventListener.Get(UpdateNow).onClick = CallBackUpdate;
        }
        if (DontUpdate != null)
        {
            UIEventListener.Get(DontUpdate).onClick = CallBackDontUpdate;
        }
	}

    /// <summary>
    /// Static, so a caller can set it before the panel exists; it stays empty until assigned.
    /// </summary>
    public static string addrUrl = string.Empty;
    void CallBackUpdate(GameObject bt)
    {
        DownLoadManager.Instance.StartDownLoadInstPag(addrUrl);
    }
    private int Instalupdate = 1;
    void CallBackDontUpdate(GameObject bt)
    {
        UIManage.Instance.HidePanel(gameObject);
        MessageEvent.Instance.SendMessage("Common_Event_Check_VerSion",null);
    }

    public void HideSelf()
    {
        UIManage.Instance.HidePanel(gameObject);
    }
}
