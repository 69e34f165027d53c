/*
 * Pads a short packet buffer up to a struct's size. Longer buffers come back unchanged.
 */
using UnityEngine;
using System;

class CmdStruct
{
    public static byte[] PolishingStruct(byte[] data, int size)
    {
        if (data.Length < size)
        {
            data = Memory.Polishing(data, size-data.Length).ToArray();
        }
        return data;
    }
}
