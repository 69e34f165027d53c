/// <summary>
/// 回放消息名（值与名字相同，PlayBackManager、UserInfo 用同样的字符串）
/// </summary>
public static class MSG
{
	/// <summary>
	/// Each value repeats its name exactly, so code using the literal string and code using the
	/// constant reach the same event; a change must be made in both places.
	/// </summary>
	public const string Play_Back_Event = "Play_Back_Event";
	public const string Play_Back_String_Event = "Play_Back_String_Event";
	public const string Play_Back_Round_Info = "Play_Back_Round_Info";
	/// <summary>
	/// The Info and Score names are numbered per player slot, one to three.
	/// </summary>
	public const string Play_Back_User1_Info1 = "Play_Back_User1_Info1";
	public const string Play_Back_User2_Info2 = "Play_Back_User2_Info2";
	public const string Play_Back_User3_Info3 = "Play_Back_User3_Info3";
	public const string Play_Back_User1_Score = "Play_Back_User1_Score";
	public const string Play_Back_User2_Score = "Play_Back_User2_Score";
	public const string Play_Back_User3_Score = "Play_Back_User3_Score";
	public const string Play_Back_User_Tong_Count = "Play_Back_User_Tong_Count";
}
