/*
 * Draws one weave of cards in the operation area and keeps its kind, card value and flower count
 * for the result panel. Set asks the current GameLogic for the cards of the weave, shows them in
 * the child Card slots and hides unused slots; Reset simply runs Set again, so a weave can be
 * redrawn with a new kind or flower count.
 */
using UnityEngine;

/// <summary>
/// 操作区里摆出的一组牌（Prefabs/UI/Game/OperateAreaCards），记住类型、牌值和花牌数给结算面板用
/// </summary>
public class OperateAreaCardsView : MonoBehaviour
{
    [SerializeField]
    Card[] Cards;

    int m_Kind;
    int m_Value;
    int m_HuaCount;

    /// <summary>
    /// 操作类型（对/招/开放/藏/赶踏）
    /// </summary>
    public int Kind { get { return m_Kind; } }
    /// <summary>
    /// 牌值（不是索引）
    /// </summary>
    public int Value { get { return m_Value; } }
    /// <summary>
    /// 其中的花牌张数
    /// </summary>
    public int HuaCount { get { return m_HuaCount; } }

    /// <summary>
    /// 摆出一组操作牌
    /// </summary>
    /// <param name="opCode">操作类型</param>
    /// <param name="index">牌索引</param>
    /// <param name="huaCardCount">花牌张数</param>
    public void Set(int opCode, byte index, int huaCardCount)
    {
        GameLogic gameLogic = Global.CurrGameLogic;
        m_Kind = opCode;
        m_Value = gameLogic.SwitchIndex2Value(index);
        m_HuaCount = huaCardCount;

        int[] weave = new int[5] { -1, -1, -1, -1, -1 };
        int count = gameLogic.GetWeave(opCode, index, 0, ref weave);
        int sum = 0;
        for (int i = 0; i < count && sum < Cards.Length; i++)
        {
            byte card = (byte)weave[i];
            // The first huaCardCount cards are swapped for their flower version; for example a
            // four-card weave with huaCardCount 1 shows Cards[0] as flower, Cards[1] to Cards[3]
            // plain, and hides the rest.
            if (i < huaCardCount)
            {
                card = gameLogic.Switch2HuaCard(card);
            }
            Cards[sum].gameObject.SetActive(true);
            Cards[sum].Value = card;
            Cards[sum].EnableTouch(false);
            sum++;
        }
        for (int i = sum; i < Cards.Length; i++)
        {
            Cards[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 改摆一组已有的操作牌（如赶踏把四张变成五张）
    /// </summary>
    public void Reset(int opCode, byte index, int huaCardCount)
    {
        Set(opCode, index, huaCardCount);
    }
}
