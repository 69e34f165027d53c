/*
 * Drives a hold-to-talk voice button. On Start it enters the voice room, polls TimeUpdate every
 * 0.3 s, and deactivates itself when Global.ServerContral is below ClientContral on channel 1.
 * Update starts recording when the first touch begins over this object. It stops recording when
 * that touch ends or is cancelled, telling StopTalk whether the finger was still over the button.
 * While recording, TimeUpdate shows the recording panel and cycles the label through zero to three
 * dots.
 */
using UnityEngine;

public class VoiceInstence : MonoBehaviour
{
    private bool IsRecoding;
    public UILabel Label;
    public GameObject GotyePanel; 
    private int count;
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one Instance returns. Instance
    /// is null before any Awake runs.
    /// </summary>
    private static VoiceInstence _instance;
    public static VoiceInstence Instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }
	// Use this for initialization
	void Start ()
	{
	    GotyeManager.Instance.EnterRoom();
        InvokeRepeating("TimeUpdate", 0, 0.3f);
        if (Global.ServerContral < Global.ClientContral && Global.ChannelID == 1)
        {
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.touchCount > 0)
        {
            if ((Input.GetTouch(0).phase == TouchPhase.Began && UICamera.hoveredObject == gameObject) && IsRecoding == false)
            {
                Debug.Log("gotye msg 开始录音了");
                count = 0;
                Label.gameObject.SetActive(true);
                IsRecoding = true;
                GotyeManager.Instance.StartTalk();
            }
        }
        // Only the first touch is checked. A second finger landing or lifting does not start or
        // stop recording.
        if (IsRecoding && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                Debug.Log("gotye msg 停止录音了");
                IsRecoding = false;
                Label.gameObject.SetActive(false);
                if (UICamera.hoveredObject == gameObject)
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

    private void TimeUpdate()
    {
        if (IsRecoding)
        {
            GotyePanel.SetActive(true);
            if (count == 0)
            {
                Label.text = string.Empty;
            }
            if (count == 1)
            {
                Label.text = ".";
            }
            if (count == 2)
            {
                Label.text = "..";
            }
            if (count == 3)
            {
                Label.text = "...";
            }
            // count cycles 0→1→2→3→0, so the dot pattern repeats every four 0.3 s ticks, which is
            // 1.2 s.
            count++;
            if (count > 3)
            {
                count = 0;
            }
        }
        else
        {
            GotyePanel.SetActive(false);
        }
    }

    public void ShowTip(string tip)
    {
       
    }
}
