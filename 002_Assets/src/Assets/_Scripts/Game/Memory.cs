/*
 * Static helpers over arrays, modelled on native memory calls: one fills a span with a single
 * value, one appends zero bytes to a copy of the data, and one copies a byte range with errors
 * logged instead of thrown.
 */
using System;
using System.Collections.Generic;

class Memory
{
    public Memory()
    {
    }

    /// <summary>
    /// 填充内存块
    /// </summary>
    /// <typeparam name="T">目标数组的类型</typeparam>
    /// <param name="buffer">目标数组</param>
    /// <param name="nPos">开始填充位置</param>
    /// <param name="nValue">填充的值</param>
    /// <param name="nCount">填充数量</param>
    public static void FillMemory<T>(T[] buffer,int nPos,T nValue, int nCount)
    {
        // Writes indices nPos through nPos+nCount-1; for example, nPos 2 and nCount 3 set
        // buffer[2], buffer[3] and buffer[4]. A range past the end throws after the earlier slots
        // are already written, and an nCount of zero or less writes nothing.
        for (int i = 0; i < nCount; i++)
        {
            buffer[i + nPos] = nValue;
        }
    }

    /// <summary>
    /// 将字节数据补齐
    /// </summary>
    public static List<byte> Polishing(byte[] data, int length)
    {
        var collection = new List<byte>();
        collection.AddRange(data);
        // Appends exactly length zeros after the data instead of padding up to length, so 3 bytes
        // with length 5 give 8 bytes.
        for (int i = 0; i < length; i++)
        {
            collection.Add(0);
        }
        return collection;
    }

    /// <summary>
    /// 复制内存
    /// </summary>
    public static void CopyMemory(byte[] bufferSrc, int nPosSrc, byte[] BufferDest, int nPosDest, int nCount)
    {
        try
        {
            // Any failure, such as a null array or a range past either end, is only logged, so the
            // caller gets no signal that nothing was copied.
            Array.Copy(bufferSrc, nPosSrc, BufferDest, nPosDest, nCount);
        }
        catch (Exception ex)
        {
            Log.Debug("Array.Copy error:" + ex);
        }
    }
}
