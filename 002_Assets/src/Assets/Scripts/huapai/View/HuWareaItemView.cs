/*
 * Draws one row of cards for the hu result panel. Set and SetYaKou build a five-slot weave array,
 * with -1 marking an empty slot. They mark some slots as hua cards, taking one count at a time
 * from a dictionary shared by reference, then pass the array to DrawCards. DrawCards packs
 * positive values into the leading Card slots and hides every slot after them. DrawOperateCard and
 * HUGameEndDrawHandCards fill rows directly from a sprite name or raw card bytes and hide unused
 * slots the same way.
 */
using System.Collections.Generic;
using UnityEngine;

public class HuWareaItemView : MonoBehaviour {
    [SerializeField]
    Card[] Cards;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// 胡牌麻将信息
    /// </summary>
    /// <param name="kind">胡牌类型</param>
    /// <param name="index">单个胡牌</param>
    /// <param name="huaCardCount">前面所有的花牌计数</param>
    public void Set(int kind, byte index, ref Dictionary<int, int> huaCardCount,ref byte[] cbLZReplace)
    {
        int[] weave = new int[5] { -1, -1, -1, -1, -1 };
        // First builds the weave with a hua count of 0; the branches below may rebuild it or add
        // marks to it.
        Global.CurrGameLogic.GetWeave(kind, index, 0, ref weave);
        if(kind != GameLogic.WIK_QI_TA)
        {
            // For even indices 0 to 8, the whole remaining count for that index is passed to
            // GetWeave at once and the key is removed, so later rows get none for that index.
            if (index == 0 || index == 2 || index == 4 || index == 6 || index == 8)
            {
                if (huaCardCount.ContainsKey(index))
                {
                    Global.CurrGameLogic.GetWeave(kind, index, huaCardCount[index], ref weave);
                    huaCardCount.Remove(index);
                }
            }
        }
        else
        {
            if (index ==0||index == 2 || index == 4 || index == 6)//吃花牌要 吃两张不同的
            {
                // Slot 0 takes one count from index and slot 2 one from index+2. For example,
                // index 2 with counts {2:1, 4:3} leaves {4:2}.
                if (huaCardCount.ContainsKey(index)&&huaCardCount[index]>0)
                {
                    // ORs bit 0x10 into the slot value. The key is removed once it reaches zero,
                    // so the ContainsKey checks in later rows stay accurate.
                    weave[0] |= 0x10;
                    huaCardCount[index]--;
                    if (huaCardCount[index] <= 0)
                        huaCardCount.Remove(index);
                }
                if (huaCardCount.ContainsKey(index +2)&&huaCardCount[index+2]>0)
                {
                    weave[2] |= 0x10;
                    huaCardCount[index+2]--;
                    if (huaCardCount[index+2] <=0)
                    {
                        huaCardCount.Remove(index+2);
                    }
                }
            }
            // For an odd index, the middle slot takes one count from the next even index.
            if (index == 1 || index == 3 || index == 5 || index == 7)//接炮的一张花牌替换
            {
                if (huaCardCount.ContainsKey(index+1) && huaCardCount[index+1] > 0)
                {
                    weave[1] |= 0x10;
                    huaCardCount[index+1]--;
                    if (huaCardCount[index+1] <= 0)
                        huaCardCount.Remove(index+1);
                }
            }
            //单牌转花 
            if (index == 10 && huaCardCount.ContainsKey(0)&&huaCardCount[0]>0)
            {
                weave[1] |= 0x10;
                huaCardCount[0]--;
                if (huaCardCount[0]<=0)
                {
                    huaCardCount.Remove(0);
                }
            }
            if (index == 15 && huaCardCount.ContainsKey(6) && huaCardCount[6] > 0)
            {
                weave[0] |= 0x10;
                huaCardCount[6]--;
                if (huaCardCount[6] <= 0)
                {
                    huaCardCount.Remove(6);
                }
            }
            if (index == 16 && huaCardCount.ContainsKey(2) && huaCardCount[2] > 0)
            {
                weave[1] |= 0x10;
                huaCardCount[2]--;
                if (huaCardCount[2] <= 0)
                {
                    huaCardCount.Remove(2);
                }
            }
            if (index == 21 && huaCardCount.ContainsKey(8) && huaCardCount[8] > 0)
            {
                weave[1] |= 0x10;
                huaCardCount[8]--;
                if (huaCardCount[8] <= 0)
                {
                    huaCardCount.Remove(8);
                }
            }
        }
        if(cbLZReplace!=null)
        {
            // Only the first two cbLZReplace entries are compared. A matched entry is set to 255,
            // so each entry replaces at most one card across all rows sharing the array.
            if(index==2||index==4||index==6)
            {
                for (int i = 0; i < weave.Length; i++)
                {
                    byte card = (byte)weave[i];
                    if (card >= 0)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            if(cbLZReplace!=null&&cbLZReplace[j]==Global.CurrGameLogic.SwitchValue2Index(card))//是特殊替换（立直）
                            {
                                cbLZReplace[j] = 255;
                                weave[i] = 0x31;//换成花牌
                                break;
                            }
                        }
                    }
                }
            }
        }

        DrawCards(weave);
    }

    /// <summary>
    /// 下口上面的花牌
    /// </summary>
    public void SetYaKou(byte[] indexs,ref Dictionary<int,int> huaCardCount)
    {
        // Slot i is filled from indexs[i], so indexs must have no more than five entries. Even
        // indices 0 to 8 that still have a count are drawn through Switch2HuaCard and use up one
        // count; all others are drawn as plain values.
        GameLogic gameLogic=Global.CurrGameLogic;
        int [] weave = new int[5] { -1, -1, -1, -1, -1 };
        for (int i = 0; i < indexs.Length; i++)
        {
            if (indexs[i] == 0 || indexs[i] == 2 || indexs[i] == 4 || indexs[i] == 6 || indexs[i] == 8)
            {
                if (huaCardCount.ContainsKey(indexs[i]) && huaCardCount[indexs[i]] > 0)
                {
                    int card = indexs[i];
                    weave[i] = gameLogic.Switch2HuaCard(gameLogic.SwitchIndex2Value(indexs[i]));
                    huaCardCount[card]--;
                    if (huaCardCount[card] <= 0)
                        huaCardCount.Remove(card);
                }
                else
                {
                    weave[i] = gameLogic.SwitchIndex2Value(indexs[i]);
                }
            }
            else
            {
                weave[i] = gameLogic.SwitchIndex2Value(indexs[i]);
            }
        }
        DrawCards(weave);
    }

    /// <summary>
    /// Draws count cards of one index, with the last huaCount of them as hua versions. For example,
    /// count 3 and huaCount 1 gives two plain cards and one hua card. Cards must hold at least
    /// count slots.
    /// </summary>
    void DrawCards(int count, int huaCount, byte index)
    {
        var gameLogic = Global.CurrGameLogic;
        int sum = 0;
        for (int i = 0; i < count - huaCount; ++i)
        {
            Cards[i].Value = gameLogic.SwitchIndex2Value(index);
            Cards[i].EnableTouch(false);
            sum++;
        }
        for (int i = 0; i < huaCount; ++i)
        {
            Cards[sum].Value = gameLogic.Switch2HuaCard(gameLogic.SwitchIndex2Value(index));
            Cards[sum].EnableTouch(false);
            sum++;
        }
        // Hides slots from the end back down to sum, leaving only the drawn cards visible.
        for (int i = Cards.Length; i > sum; i--)
        {
            Cards[i-1].gameObject.SetActive(false);
        }
    }

    void DrawCards(int[] weave)
    {
        int sum = 0;
        foreach (var card in weave)
        {
            // Only values above zero are drawn, so both the -1 empty marker and 0 are skipped, and
            // later cards close the gap.
            if (card>0)
            {
                Cards[sum].Value = (byte)card;
                Cards[sum].EnableTouch(false);
                sum++;
            }
        }
        for (int i = Cards.Length; i > sum; i--)
        {
            Cards[i - 1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every visible card shows the same sprite, named by the caller; slots from Count onward are
    /// hidden.
    /// </summary>
    public void DrawOperateCard(int Count,string name)
    {
        for (int i = 0; i < Count; ++i)
        {
            Cards[i].GetComponent<UISprite>().spriteName = name;
            Cards[i].EnableTouch(false);
        }
        for (int i = Cards.Length; i > Count; i--)
        {
            Cards[i - 1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Zero bytes in handCards are skipped, so nonzero cards are packed to the front of the row.
    /// </summary>
    public void HUGameEndDrawHandCards(byte[] handCards)
    {
        int sum = 0;
        foreach (var card in handCards)
        {
            if (card > 0)
            {
                Cards[sum].Value = card;
                Cards[sum].EnableTouch(false);
                sum++;
            }
        }
        for (int i = Cards.Length; i > sum; i--)
        {
            Cards[i - 1].gameObject.SetActive(false);
        }
    }
}
