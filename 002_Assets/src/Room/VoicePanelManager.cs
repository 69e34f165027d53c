/*
 * Runs a voice panel with a hold-to-talk mic button and an exit button that destroys the panel. A
 * first touch that begins over btn_Mic starts recording and changes the tip text. When that touch
 * ends or is cancelled, recording stops, and StopTalk is told whether the finger was still over
 * the mic. FixedUpdate animates Label2 while count is non-zero and clears it once count returns to
 * 0.
 */
using UnityEngine;

public class VoicePanelManager : MonoBehaviour
{
    public GameObject btn_Mic;
    public GameObject btn_Exit;
    public UILabel Label;
    public UILabel Label2;
    private int dotCount;
    private int count;
    private bool IsRecoding;
    private static VoicePanelManager _instance;
    public static VoicePanelManager Instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
      
        if (btn_Exit != null)
        {
            // The exit handler is only attached when btn_Exit is assigned in the inspector.
            UIEventListener.Get(btn_Exit).onClick = ExitCallBack;
        }
        ShowTip("按住开始说话");
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if ((Input.GetTouch(0).phase == TouchPhase.Began && UICamera.hoveredObject == btn_Mic) && IsRecoding == false)
            {
                IsRecoding = true;
                ShowTip("滑动取消录音");
                Debug.Log("gotye msg 开始录音了");
                // Setting count to 1 switches FixedUpdate from clearing Label2 to animating it.
                // Releasing the touch sets count back to 0.
                count = 1;
                GotyeManager.Instance.StartTalk();
            }
        }
        if (IsRecoding && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                Debug.Log("gotye msg 停止录音了");
                count = 0;
                IsRecoding = false;
                if (UICamera.hoveredObject == btn_Mic)
                {
                    GotyeManager.Instance.StopTalk(true);
                }
                else
                {
                    GotyeManager.Instance.StopTalk(false);
                }
            }
        }
    }

    void FixedUpdate()
    {
        // dotCount is not reset here. The next recording's first label continues the dot cycle
        // where the previous one stopped.
        if (count == 0)
        {
            Label2.text = string.Empty;
           
        }
        else
        {
            // Trace: count starts at 1 and increments each fixed step; the label changes at 5, and
            // after 10 count wraps to 1. So 5,6,…,10,11→1,2,3,4,5 means one label change every 10
            // fixed steps.
            count++;
            if (count == 5)
            {
                if (dotCount == 0)
                {
                    Label2.text = "正在录音";
                }
                if (dotCount == 1)
                {
                    Label2.text = "正在录音.";
                }
                if (dotCount == 2)
                {
                    Label2.text = "正在录音..";
                }
                if (dotCount == 3)
                {
                    Label2.text = "正在录音...";
                }
                dotCount++;
                if (dotCount > 3)
                {
                    dotCount = 0;
                }
            }
            if (count > 10)
            {
                count = 1;
            }
        }
    }

    public void ShowTip(string tip)
    {
        Label.text = tip;
    }

    void ExitCallBack(GameObject go)
    {
        NGUITools.Destroy(gameObject);
    }

    void ContralCallback(GameObject go)
    {
    }
}
