/*
 * Instantiates NGUI prefabs from Resources under the scene object named UI Root and destroys them
 * again. Alerts, panels and scenes are not tracked: each call makes a new copy, and whoever closes
 * one passes its GameObject to the matching Hide method. The loading mask and the message box are
 * kept in fields, so showing one removes the previous one. ShowMainGroup switches which MainGroup
 * object is active by matching enum names to object names.
 */
using System;
using UnityEngine;

/// <summary>
/// 主场景中的界面组，名称即场景中对象的名称
/// </summary>
public enum MainGroup
{
    GameGroup,
    RoomGroup,
    TailorGroup,
    MatchGroup,
}

/// <summary>
/// UI管理：提示框、加载遮罩、面板
/// </summary>
public class UIManage : MonoBehaviour
{
    private static UIManage _instance;

    //加载遮罩
    private GameObject m_Loading;

    //确认框
    private GameObject m_MessageBox;

    public static UIManage Instance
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

    /// <summary>
    /// 在UI Root下创建预设
    /// </summary>
    private GameObject AddToUIRoot(string path)
    {
        // GameObject.Find only sees active objects, so UI Root must be active; it is looked up
        // again on every call.
        return AddToParent(path, GameObject.Find("UI Root"));
    }

    private GameObject AddToParent(string path, GameObject parent)
    {
        // The path is relative to a Resources folder; NGUITools.AddChild instantiates the prefab
        // as a child of parent.
        GameObject prefab = Resources.Load(path) as GameObject;
        return NGUITools.AddChild(parent, prefab);
    }

    /// <summary>
    /// 显示提示框
    /// </summary>
    public void ShowAlert(string title, string content, bool okBtn = true,
        string okBtnStr = "确定", UIEventListener.VoidDelegate okFunc = null)
    {
        GameObject alert = AddToUIRoot("Prefabs/UI/Common/Alert");
        alert.GetComponent<AlertController>().SetAlert(title, content, okBtn, okBtnStr, okFunc);
    }

    public void HideAlert(GameObject alert)
    {
        NGUITools.Destroy(alert);
    }

    /// <summary>
    /// 显示加载遮罩，最多显示seconds秒
    /// </summary>
    public void ShowLoading(int seconds)
    {
        // Removing the old mask first keeps at most one mask from this method; the delayed Destroy
        // removes it after seconds even if HideLoading is never called.
        HideLoading();
        m_Loading = AddToUIRoot("Prefabs/UI/Common/Mask");
        Destroy(m_Loading, seconds);
    }

    public void HideLoading()
    {
        // m_Loading is not cleared here, but once destroyed Unity reports it as null, so later
        // calls skip it.
        if (m_Loading != null)
        {
            NGUITools.Destroy(m_Loading);
        }
    }

    /// <summary>
    /// 打开面板
    /// </summary>
    public void ShowPanel(string path)
    {
        AddToUIRoot(path);
    }

    public void HidePanel(GameObject panel)
    {
        NGUITools.Destroy(panel);
    }

    /// <summary>
    /// 系统消息，由消息面板滚动显示
    /// </summary>
    public void ShowSysMsg(string msg)
    {
        Debug.Log("系统消息：" + msg);
        // Without a message panel in the scene the text only reaches the log.
        if (MsgPanelManager.Instance != null)
        {
            MsgPanelManager.Instance.AddMsg(msg);
        }
    }

    /// <summary>
    /// 创建预设（默认在UI Root下），返回创建的对象
    /// </summary>
    public GameObject ShowPrefabs(string path, GameObject parent = null)
    {
        if (parent == null)
        {
            return AddToUIRoot(path);
        }
        return AddToParent(path, parent);
    }

    public void HidePrefabs(GameObject go)
    {
        NGUITools.Destroy(go);
    }

    /// <summary>
    /// 显示确认框：确定和取消按钮分别回调okFunc、cancelFunc，点击后关闭
    /// </summary>
    public void ShowMessageBox(string title, string content,
        UIEventListener.VoidDelegate okFunc, UIEventListener.VoidDelegate cancelFunc)
    {
        // Opening a box replaces any box still open.
        HideMessageBox();
        m_MessageBox = AddToUIRoot("Prefabs/UI/Common/MessageBox");
        m_MessageBox.GetComponent<MessageBoxController>().SetMessage(title, content, okFunc, cancelFunc);
    }

    public void HideMessageBox()
    {
        if (m_MessageBox != null)
        {
            NGUITools.Destroy(m_MessageBox);
            m_MessageBox = null;
        }
    }

    /// <summary>
    /// 打开全屏界面：SceneUIRoot（带关闭按钮）中放入path预设
    /// </summary>
    public void ShowScene(string path)
    {
        GameObject sceneRoot = AddToUIRoot("Prefabs/UI/Common/SceneUIRoot");
        // The content prefab goes inside the SceneUIRoot wrapper, so HideScene needs the wrapper,
        // not the content, to close both.
        AddToParent(path, sceneRoot);
    }

    public void HideScene(GameObject sceneRoot)
    {
        NGUITools.Destroy(sceneRoot);
    }

    /// <summary>
    /// 主场景：显示group对应的界面组，隐藏其他组
    /// </summary>
    public void ShowMainGroup(MainGroup group)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot == null)
        {
            Debug.LogWarning("ShowMainGroup: 没有UI Root");
            return;
        }
        // Each MainGroup name is searched; a group missing from the hierarchy is skipped, and if
        // group itself is missing every found group ends up hidden.
        foreach (MainGroup item in Enum.GetValues(typeof(MainGroup)))
        {
            Transform groupObj = FindInChildren(uiRoot.transform, item.ToString());
            if (groupObj != null)
            {
                groupObj.gameObject.SetActive(item == group);
            }
        }
    }

    /// <summary>
    /// 按名称查找子孙对象（包括未激活的）
    /// </summary>
    private static Transform FindInChildren(Transform parent, string name)
    {
        // Depth-first, checking each child before its descendants, so the first match in sibling
        // order wins; walking Transform children directly also reaches inactive objects, which
        // GameObject.Find cannot.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindInChildren(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
