/*
 * Plain record for one room entry: image names with their sizes, a title, a kind, flags and a sort
 * order.
 */
using UnityEngine;

public class RoomVO
{
    public string label;//资源名-标致图
    public int labelWidth;//宽度
    public int labelHeight;//高度
    public string bg;//资源名
    public int bgWidth;
    public int bgHeight;
    public string title;
    public int kindID;
    public bool tailor;
    public bool match;  //比赛场
    public int order;  //排序
}
