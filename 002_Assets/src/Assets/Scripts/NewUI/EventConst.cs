/// <summary>
/// 事件名（与监听处的字面量一致）
/// </summary>
public static class EventConst
{
    public const string Game_Event_Game_Card_Decr = "Game_Event_Game_Card_Decr";
}
