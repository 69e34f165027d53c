/// <summary>
/// Parses a 4-byte charm value and a 4-byte user ID, then hands the next tagUserScore.Size bytes to
/// the UserScore instance created with this object.
/// </summary>
public class CMD_GR_UserScore : StructBase
{
	public int	lLoveliness;				//用户魅力
	public uint	dwUserID;					//用户 I D
	public tagUserScore UserScore = new tagUserScore();				//积分信息

	public CMD_GR_UserScore()
	{
	}

	public static int Size
	{
		get
		{
			return 4 + 4 + tagUserScore.Size;
		}
	}
	public override void Init(byte[] data)
	{
		base.Init(data);
		lLoveliness = ReadLong();
		dwUserID = ReadDWord();
		UserScore.Init(ReadBytes(tagUserScore.Size));
	}
}
