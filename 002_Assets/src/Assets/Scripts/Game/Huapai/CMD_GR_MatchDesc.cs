/*
 * Decodes a fixed 328-byte match description: a 64-byte title, a 256-byte description, then title
 * and description colours as two 4-byte COLORREF values, read in that order after base.Init.
 */
using UnityEngine;

public class CMD_GR_MatchDesc : StructBase
{
    public byte[] szTitle;                              //赛事信息
    public byte[] szDescribe;                           //赛事信息
    public uint crTitleColor;                           //标题颜色            
    public uint crDescribeColor;                        //描述颜色

    public CMD_GR_MatchDesc()
    {
    }
    /// <summary>
    /// 结构体大小
    /// </summary>
    public static int Size
    {
        get
        {
            return 328;
        }
    }

    public override void Init(byte[] data)
    {
        base.Init(data);
        szTitle = ReadBytes(64);
        szDescribe = ReadBytes(256);
        crTitleColor = ReadCOLORREF();
        crDescribeColor = ReadCOLORREF();
    }
}
