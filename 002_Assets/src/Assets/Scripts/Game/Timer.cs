using UnityEngine;

/// <summary>
/// 座位上的倒计时：显示时从 m_Seconds 开始倒数，到 0 停住
/// </summary>
public class Timer : MonoBehaviour
{
    [SerializeField]
    private UILabel m_Label;
    [SerializeField]
    private int m_Seconds = 15;

    private float m_EndTime;

    void OnEnable()
    {
        m_EndTime = Time.time + m_Seconds;
        ShowLeft();
    }

    void Update()
    {
        ShowLeft();
    }

    void ShowLeft()
    {
        if (m_Label == null)
        {
            m_Label = GetComponentInChildren<UILabel>();
        }
        if (m_Label != null)
        {
            int left = Mathf.Max(0, Mathf.CeilToInt(m_EndTime - Time.time));
            m_Label.text = left.ToString();
        }
    }
}
