/// <summary>
/// 游戏逻辑接口：桌子椅子数与座位换算
/// </summary>
public interface IGameLogic
{
    int GetTableChairCount();
    int GetPlayerChair(int meChair, int chair);
}
