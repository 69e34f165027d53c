using UnityEngine;

/// <summary>
/// 主界面板管理
/// </summary>
public class SceneUIRootManager : MonoBehaviour {

    public GameObject BtnClose;

    /// <summary>
    /// 场景ui
    /// </summary>
    public static SceneUIRootManager _instance;

    public static SceneUIRootManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // The most recent Awake wins. _instance is not reset when this object is destroyed, so
        // Instance can outlive the scene.
        _instance = this;
    }

	// Use this for initialization
	void Start () 
    {
        if (BtnClose != null)
        {
            // Close hides the whole scene root through UIManage, not just a panel.
            UIEventListener.Get(BtnClose).onClick = OnBtnCloseClick;
        }
	}

    private void OnBtnCloseClick(GameObject go)
    {
        Log.Debug("OnBtnCloseClick");
        UIManage.Instance.HideScene(this.gameObject);
    }
	
	// Update is called once per frame
	void Update () 
    {
	
    }
}
