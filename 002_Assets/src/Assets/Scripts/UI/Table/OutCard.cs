/*
 * Wraps one played card: the Card child is found on first use, inactive ones included, then
 * cached, and Depth passes straight through to it.
 */
using UnityEngine;

/// <summary>
/// 出牌区里的一张牌（Prefabs/UI/Game/OutCard）
/// </summary>
public class OutCard : MonoBehaviour
{
    [SerializeField]
    Card m_Card;

    public Card Card
    {
        get
        {
            if (m_Card == null)
            {
                m_Card = GetComponentInChildren<Card>(true);
            }
            return m_Card;
        }
    }

    /// <summary>
    /// 在出牌区里的绘制顺序
    /// </summary>
    public int Depth
    {
        get { return Card.Depth; }
        set { Card.Depth = value; }
    }
}
