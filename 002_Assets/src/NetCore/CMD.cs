using System;

class CMD
{
    // 网络构架
    public const int PACKET_MAX_SIZE = 8192;   // 网络数据包最大字节数
    public const int VER_SOCKET = 65;   // 通讯长连接版本号

    // 常规数值定义
    public const int INVALID_WORD = unchecked((UInt16)(-1));   // 无效数值
    public const int INVALID_CHAIR = unchecked((UInt16)(-1));   // 无效椅子
    public const int INVALID_TABLE = unchecked((UInt16)(-1));   // 无效桌子
    public const int SOUND_LEN = 32;   // 提示字段最大字符数
    public const int MAX_CHAT_LEN = 128;  // 聊天内容最大字符数

    // 性别类型
    public const int GENDER_NULL = 0;   // 性别错误
    public const int GENDER_BOY = 1;   // 性别男
    public const int GENDER_GIRL = 2;   // 性别女

    //游戏房间类型
    public const int GAME_GENRE_SCORE = 0x0001; //点值类型
    public const int GAME_GENRE_GOLD = 0x0002; //金币类型
    public const int GAME_GENRE_MATCH = 0x0004; //比赛类型
    public const int GAME_GENRE_EDUCATE = 0x0008; //训练类型
    public const int GAME_GENRE_MATCH_T = 0x0010; //淘汰赛类型
    public const int GAME_GENRE_PRIVATE_ROOM = 0x0040; //包房模式

    // 机器码定义 
    public const int GP_CT_PC = 0x0000; //PC 类型
    public const int GP_CT_MOBILE = 0x0001; //手机类型

    // PC 操作系统
    public const int GP_CST_PC_WINDOWS = 0x0000; //Windows
    // Mobile 操作系统									
    public const int GP_CST_MOBILE_NOKIA = 0x0001; //诺基亚			
    public const int GP_CST_MOBILE_SE = 0x0002; //索爱
    public const int GP_CST_MOBILE_MOTOLOLA = 0x0003; //摩托罗拉


    //道具类型
    public const int PROP_DOUBLE = 0; //翻倍卡
    public const int PROP_FOURDOLD = 1; //4 倍卡
    public const int PROP_NEGAGIVE = 2; //负分清零
    public const int PROP_FLEE = 3; //护身符
    public const int PROP_BUGLE = 4; //喇叭
    public const int PROP_KICK = 5; //驱逐卡
    public const int PROP_SHIELD = 6; //护身卡
    public const int PROP_MEMBER_1 = 7; //会员卡
    public const int PROP_MEMBER_2 = 8; //会员卡
    public const int PROP_MEMBER_3 = 9; //会员卡
    public const int PROP_MEMBER_4 = 10; //会员卡
    public const int PROP_MEMBER_5 = 11; //会员卡
    public const int PROP_MEMBER_6 = 12; //会员卡
    public const int PROP_MEMBER_7 = 13; //会员卡
    public const int PROP_MEMBER_8 = 14; //会员卡
    /// <summary>
    /// PROPERTY_COUNT is read from this list's length at type initialisation, so a new prop type
    /// must be added here to be counted.
    /// </summary>
    public static int[] g_PropTypeList = new int[] { PROP_DOUBLE, PROP_FOURDOLD, PROP_NEGAGIVE, PROP_FLEE, PROP_BUGLE, PROP_KICK, PROP_SHIELD, PROP_MEMBER_1, PROP_MEMBER_2, PROP_MEMBER_3, PROP_MEMBER_4, PROP_MEMBER_5, PROP_MEMBER_6, PROP_MEMBER_7, PROP_MEMBER_8 };
    public static int PROPERTY_COUNT = g_PropTypeList.Length;

    // 座椅数目
    public const int MAX_CHAIR = 300;   // 最大数目
    public const int MAX_CHAIR_NORMAL = 8;  // 常规设置	
}
