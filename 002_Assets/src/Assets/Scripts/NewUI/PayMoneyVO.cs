/*
 * Plain IPayVO record holding a title and three integer amounts.
 */
using UnityEngine;

public class PayMoneyVO : IPayVO
{
    public string title;
    public int price;
    public int coins;
    public int give;
}
