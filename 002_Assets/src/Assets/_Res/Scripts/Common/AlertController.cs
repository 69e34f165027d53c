/*
 * Fills an NGUI alert popup with a title, content and an optional OK button, and hides the popup
 * through UIManage when OK is clicked. Start attaches the built-in hide handler, SetAlert can add
 * a caller handler beside it, and OnDestroy clears all of the button's click handlers.
 */
using UnityEngine;

/// <summary>
/// Alert管理类
/// </summary>
public class AlertController : MonoBehaviour
{
    public UILabel alertTitle;
    public UILabel alertContent;
    public GameObject okButton;

    void Start()
    {
        if (okButton != null)
        {
            UIEventListener.Get(okButton).onClick += EventOnOkBtnClick;
        }
    }

    void OnDestroy()
    {
        UIEventListener.Get(okButton).onClick = null;
    }

    public void SetAlert(string title, string content, bool okBtn = true,
        string okBtnStr = "确定", UIEventListener.VoidDelegate okFunc = null)
    {
        alertTitle.text = title;
        alertContent.text = content;
        if (okBtn)
        {
            okButton.SetActive(true);
            Transform label = okButton.transform.FindChild("Label");
            if (label != null)
            {
                label.gameObject.GetComponent<UILabel>().text = okBtnStr;
                // Added with +=, so okFunc runs along with the hide handler, and it is only
                // attached when the button has a Label child.
                UIEventListener.Get(okButton).onClick += okFunc;
            }
        }
        else
        {
            okButton.SetActive(false);
        }
    }

    private void EventOnOkBtnClick(GameObject button)
    {
        SoundManager.Instance.PlayButtonSound();
        UIManage.Instance.HideAlert(this.gameObject);
    }
}
