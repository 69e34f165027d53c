/*
 * Empty IPayVO implementation with only a parameterless constructor.
 */
using UnityEngine;

public class PayCoinVO : IPayVO
{
    public PayCoinVO()
    {
    }
}
