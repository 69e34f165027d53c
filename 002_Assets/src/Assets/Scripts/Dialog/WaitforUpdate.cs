/*
 * Hides this object's panel through UIManage when the object itself is clicked, with the click
 * handler wired in Start.
 */
using UnityEngine;

public class WaitforUpdate : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (this.gameObject != null)
        {
            UIEventListener.Get(gameObject).onClick = SelfCallBack;
        }
    }

    void SelfCallBack(GameObject bt)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }

}
