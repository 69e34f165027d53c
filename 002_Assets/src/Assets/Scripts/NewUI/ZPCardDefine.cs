/// <summary>
/// 特殊牌值
/// </summary>
public enum ZPCardValue
{
    LZCard = 0x31,      //癞子（GameConst.CardValue 末尾两张，GameLogic.SwitchValue2Index(0x31) = 22）
}

/// <summary>
/// 带伴花的牌下标（乙 三 五 七 九，各 3 张普通 + 2 张花牌）
/// </summary>
public enum ZPAgain
{
    HZ = 0,
    BB = 2,
    FB = 4,
    FN = 6,
    FX = 8,
}

/// <summary>
/// 组合类型
/// </summary>
public enum EWeaveDesc
{
    //可干（赶踏）的组合：Game/GameTableView 干牌时把 cbWeaveKind == 2（三招，4 张）升为 32（5 张），
    //GameData.AnalyzeGanTa/IsGanTa 须认同一种组合，故取 WIK_SAN_ZHAO 而非 WIK_DUI(1)
    PENG = GameLogic.WIK_SAN_ZHAO,
}
