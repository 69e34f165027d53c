/*
 * Queues system message strings and shows them one at a time on a banner. AddMsg stores each
 * message under an increasing key, and Update calls showMsg whenever the panel is free and the
 * queue is non-empty. A five-second wait then calls ClearMsg, which removes the shown entry and
 * frees the panel. While the background sprite is named "main_bg_sysmail", Update also steps a
 * frame animation on Sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class MsgPanelManager : MonoBehaviour
{
    public GameObject BG;
    public UISprite Sprite;
    private static MsgPanelManager _instance;
    public static MsgPanelManager Instance
    { get { return _instance; } }
    /// <summary>
    /// Only the first instance to wake becomes Instance; later ones leave it unchanged.
    /// </summary>
    void Awake() { if (_instance == null) _instance = this; }

    /// <summary>
    /// Keys come from msgNum when added and are read back through readNum, so messages show in the
    /// order they were added.
    /// </summary>
    public Dictionary<int, string> listSysMsg = new Dictionary<int, string>();
    private int msgNum = 0;//添加的消息数量
    private int readNum = 0;//读取的消息数量

    private string CurrentMsg = string.Empty;
    public UILabel curMsg;
    private bool IsFree = true;

    public int frame;
    public string prefix;
    public int startFrame;
    private int mCurFrame = 0;
    private float mFrameTime = 0f;
    public float deltaTime = 0.1f;
	// Use this for initialization
	void Start () {
        BG.GetComponent<UISprite>().spriteName = null;
        CurrentMsg = string.Empty;
        curMsg.text = string.Empty;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (BG.GetComponent<UISprite>().spriteName == "main_bg_sysmail")
        {
            mFrameTime += Time.deltaTime;
            // Converts accumulated time into whole steps: with deltaTime 0.1 and 0.25 s
            // accumulated, elapsedFrames is 2, one frame advances and 0.2 s is subtracted, leaving
            // 0.05.
            int elapsedFrames = (int)(mFrameTime / deltaTime);

            if (elapsedFrames > 0)
            {
                // After the first pass from 0, the index wraps to startFrame once it reaches
                // frame, so names run from prefix+startFrame to prefix+(frame-1).
                if (mCurFrame >= frame)
                {
                    mCurFrame = startFrame;
                }
                Sprite.spriteName = prefix + mCurFrame.ToString();
                mFrameTime -= elapsedFrames * deltaTime;
                mCurFrame++;
            }
        }
        else
        {
            Sprite.GetComponent<UISprite>().spriteName = null;
        }
        if (IsFree == true && listSysMsg.Count > 0)
        {
            // Marking the panel busy before showing keeps a single message on screen until
            // ClearMsg sets IsFree again.
            IsFree = false;
            showMsg();
        }
	}

    public void AddMsg(string msg)
    {
        listSysMsg.Add(msgNum++ ,msg);
    }

    private void showMsg()
    {
        BG.SetActive(true);
        // readNum is advanced here; ClearMsg relies on readNum - 1 being the key just shown.
        CurrentMsg = listSysMsg[readNum++];
        BG.GetComponent<UISprite>().spriteName = "main_bg_sysmail";
        
        curMsg.text = CurrentMsg;
        StartCoroutine(Utility.Wait(5.0f, ClearMsg));
    }

    private void ClearMsg()
    {
        listSysMsg.Remove(readNum - 1);
        BG.GetComponent<UISprite>().spriteName = null;
        CurrentMsg = string.Empty;
        curMsg.text = string.Empty;
        IsFree = true;
        BG.SetActive(false);
    }
    
}
