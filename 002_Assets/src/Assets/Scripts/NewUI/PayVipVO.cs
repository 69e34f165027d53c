/*
 * Empty IPayVO implementation with only a parameterless constructor.
 */
using UnityEngine;

public class PayVipVO : IPayVO
{
    public PayVipVO()
    {
    }
}
