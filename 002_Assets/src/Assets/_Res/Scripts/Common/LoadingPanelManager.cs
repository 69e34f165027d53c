/*
 * Grows a loading bar by 2 pixels per frame until it is wider than 300, and after 10 seconds
 * destroys the object named Mask(Clone).
 */
using UnityEngine;

/// <summary>
/// loadingpanel 管理类
/// </summary>
public class LoadingPanelManager : MonoBehaviour
{
    public GameObject bar;
    UIWidget barwid;

    void Start()
    {
        barwid = bar.GetComponent<UIWidget>();
        StartCoroutine(Utility.Wait(10, OutTime));
    }

    void Update()
    {
        if (barwid.width <= 300)
        {
            barwid.width += 2;
        }
    }

    void OutTime()
    {
        NGUITools.Destroy(GameObject.Find("Mask(Clone)"));
    }
}
