/// <summary>
/// Each value is a distinct power of two, so kinds can be combined as bit flags.
/// </summary>
internal class DeviceType
{
	public static readonly int PC = 1;

	public static readonly int Android = 2;

	public static readonly int iOS = 4;

	public static readonly int WinPhone = 8;

	public static readonly int Unknow = 16;
}
