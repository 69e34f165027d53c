/*
 * Runs the how-to-play popup: a picture pager plus three tabs, each tab button showing its own
 * panel. Start attaches click handlers to the buttons that are assigned, then Init fills the
 * labels and sets Page to 0. Next and Up move Page through TexCount and show that texture. At
 * either end they leave the page alone and hide lbdes after a delay. Each tab handler stores the
 * chosen PanelState, and SetPanelState rebuilds the panel and button visuals from it.
 */
using UnityEngine;
using System.Collections;

public class TeachUserPlayManager : MonoBehaviour {
    public GameObject btnNextTex;
    public GameObject btnUpTex;
    public GameObject btnExit;
    public GameObject TexImg;
    public GameObject lbdes;
    public Texture[] TexCount;
    public GameObject[] PanelGroup;
    public GameObject[] btnGroup;
    public UILabel lb_wechat1;
    public UILabel lb_wechat2;
    public UILabel lb_wechat3;
    public UILabel lb_wechat4;
    /// <summary>
    /// Index into TexCount of the picture shown in TexImg. Init sets it to 0, and NextClickEvent
    /// and UpClickEvent keep it between 0 and TexCount.Length - 1.
    /// </summary>
    private int Page;
    private enum PanelState
    {
        helpPanel,
        weChapanel,
        gamePanel,
    }
    /// <summary>
    /// Starts at helpPanel, the first enum value, until a tab is clicked. SetPanelState is the only
    /// reader.
    /// </summary>
    private PanelState HelpPanelState;
	// Use this for initialization
	void Start () {
        if (btnNextTex != null)
        {
            UIEventListener.Get(btnNextTex).onClick = NextClickEvent;
        }
        if (btnUpTex != null)
        {
            UIEventListener.Get(btnUpTex).onClick = UpClickEvent;
        }
        if (btnExit != null)
        {
            UIEventListener.Get(btnExit).onClick = ExitClickEvent;
        }
        // btnGroup slots 0, 1 and 2 belong to the help, WeChat and rule tabs in enum order.
        // SetPanelState uses the same order for PanelGroup.
        if (btnGroup[0] != null)
        {
            UIEventListener.Get(btnGroup[0]).onClick = HelpPanelOnClick;
        }
        if (btnGroup[1] != null)
        {
            UIEventListener.Get(btnGroup[1]).onClick = WeChatPanelOnClick;
        }
        if (btnGroup[2] != null)
        {
            UIEventListener.Get(btnGroup[2]).onClick = GameRuleOnClick;
        }
        Init();
	}
    private void Init()
    {
        lb_wechat1.text = "示例公众号";
        // Parent objects of labels 1, 2 and 4 are hidden, while lb_wechat3's parent keeps its
        // scene state. The text is set whether or not the label is shown.
        lb_wechat1.transform.parent.gameObject.SetActive(false);
        lb_wechat2.text = "demo_account1";
        lb_wechat2.transform.parent.gameObject.SetActive(false);
        lb_wechat3.text = "demo_agent2";
        lb_wechat4.text = "demo_agent3";
        lb_wechat4.transform.parent.gameObject.SetActive(false);
        Page = 0;
    }
    // Update is called once per frame
    void Update () {
	
	}
    /// <summary>
    /// 下一页事件
    /// </summary>
    /// <param name="btn"></param>
    private void NextClickEvent(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        // On the last picture the page does not move and only lbdes is hidden. With 3 textures,
        // Page 2 hits this branch, and a click on Page 1 moves to 2.
        if (Page.Equals(TexCount.Length - 1))
        {
            StartCoroutine(hideDeslabel());
            return;
        }
        Page += 1;
        // Clamp so that TexCount[Page] below stays in range even if Page was already past the end.
        if (Page > TexCount.Length - 1)
        {
            Page = TexCount.Length - 1;
        }
        TexImg.GetComponent<UITexture>().mainTexture = TexCount[Page];
    }
    /// <summary>
    /// 上一页事件
    /// </summary>
    /// <param name="btn"></param>
    private void UpClickEvent(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        // Mirror of the last-page case: on the first picture the page stays at 0.
        if (Page.Equals(0))
        {
            StartCoroutine(hideDeslabel());
            return;
        }
        Page -= 1;
        if (Page < 0)
        {
            Page = 0;
        }
        TexImg.GetComponent<UITexture>().mainTexture = TexCount[Page];
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="btn"></param>
    private void ExitClickEvent(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound();
        // The popup is found by its instantiated "(Clone)" name, so this works only while an
        // instance with exactly that name exists.
        UIManage.Instance.HidePrefabs(GameObject.Find("TeachUserPlayPanel(Clone)"));
    }
    /// <summary>
    /// Hides the deslabel.
    /// </summary>
    IEnumerator hideDeslabel()
    {
        // lbdes is hidden 1.9 seconds after an edge click. Nothing in this class shows it again.
        yield return new WaitForSeconds(1.9f);
        lbdes.SetActive(false);
    }
    /// <summary>
    /// 玩法帮助
    /// </summary>
    /// <param name="btn"></param>
    private void HelpPanelOnClick(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound(); 
        HelpPanelState = PanelState.helpPanel;
        SetPanelState();
    }
    private void WeChatPanelOnClick(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound(); 
        HelpPanelState = PanelState.weChapanel;
        SetPanelState();
    }
    private void GameRuleOnClick(GameObject btn)
    {
        SoundManager.Instance.PlayButtonSound(); 
        HelpPanelState = PanelState.gamePanel;
        SetPanelState();
    }
    private void SetPanelState()
    {
        // Every panel is turned off and every tab sprite reset first, so afterwards only the
        // selected panel is active and only its button shows "sound_on".
        setPanelFalse();
        switch (HelpPanelState)
        {
            case PanelState.helpPanel:
                PanelGroup[0].SetActive(true);
                btnGroup[0].GetComponent<UISprite>().spriteName = "sound_on";
                break;
            case PanelState.weChapanel:
                PanelGroup[1].SetActive(true);
                btnGroup[1].GetComponent<UISprite>().spriteName = "sound_on";
                break;
            case PanelState.gamePanel:
                PanelGroup[2].SetActive(true);
                btnGroup[2].GetComponent<UISprite>().spriteName = "sound_on";
                break;
            default:
                break;
        }
    }
    private void setPanelFalse()
    {
        foreach (GameObject item in PanelGroup)
        {
            item.SetActive(false);
        }
        foreach (GameObject item in btnGroup)
        {
            item.GetComponent<UISprite>().spriteName = "sound_off";
        }
    }
}
