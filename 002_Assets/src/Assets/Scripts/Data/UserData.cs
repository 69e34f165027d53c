/*
 * Plain record of the signed-in user's account, game and lobby fields, with no logic of its own;
 * every field is public and is set from outside. Most fields start at their type's default. The
 * phone, face URL and ip strings start as string.Empty, so reading them never yields null before
 * assignment.
 */
using UnityEngine;

class UserData
{

    public int UserRight = 0;    //玩家权限
    public long Diamond = 0;     //钻石

    // 基本信息
    public string username;
    public string password;
    public int faceID;
    public GameGender gender;
    public int member;
    public uint userID;
    public uint gameID;
    public long experience;
    public int loveliness;
    public int customFaceVer;
    public bool moorMachine;
    public bool proLocker;
    public int hammerCount;  //记牌器
    public int ticketCount;  //喇叭
    public int playTimeCount;
    public int userClassLevel;
    public bool getDaliyAwardFlag;
    public bool goldFlag;
    public int daliyLoseCount;
    public int daliyWinCount;

    // 游戏信息
    public long gameScore;
    public uint gameGold;
    public uint winCount;
    public uint lostCount;
    public uint drawcount;
    public uint fleeCount;
    public int tourist;
    public int realname;
    /// <summary>
    /// Static, so one value is shared by every UserData instance rather than held per user.
    /// </summary>
    public static uint chairID;

    //第三方数据 大厅
    public string token;    //玩家验证token;
    public string dtp_user_accounts;    //账号
    public string dtp_user_pass;        //登录密码
    public string dtp_insure_pass;      //银行密码
    public string dtp_under_write;      //个性签名
    public string dtp_user_group_name;  //推广员名字
    public string dtp_station_page;
    public string dtp_regist_acounts;
    public long BankGold;
    public int memberOverData;
    public bool ShowSafeBox;
    public string dtp_user_tel = string.Empty;  // 手机号
    public string FaceUrl = string.Empty;

    public string ip = string.Empty;
}
