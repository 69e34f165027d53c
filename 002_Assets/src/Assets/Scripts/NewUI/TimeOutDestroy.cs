/*
 * Start passes Time and OutTime to Utility.Wait as a coroutine. OutTime stops that coroutine and
 * removes the GameObject through NGUITools.Destroy.
 */
using UnityEngine;

public class TimeOutDestroy : MonoBehaviour
{
    public float Time;  //延迟多少秒开始执行

    private Coroutine cor;

    void Start()
    {
        cor = StartCoroutine(Utility.Wait(Time, OutTime));
    }

    void Update()
    {

    }

    void OutTime()
    {
        if (cor != null)
            StopCoroutine(cor);
        if (this.gameObject != null)
            NGUITools.Destroy(this.gameObject);
    }

    /// <summary>
    /// Stops the pending wait so that OutTime is not called after the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (cor != null)
            StopCoroutine(cor);
    }
}
