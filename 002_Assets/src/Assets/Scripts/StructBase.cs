/*
 * Packs and unpacks fixed-layout binary messages. StructBase holds two streams: Init builds a read
 * stream over a received byte array, and derived ToArray overrides fill a write stream field by
 * field before calling base.ToArray, which returns the bytes and empties the stream. Multi-byte
 * values go through BitConverter in the platform's byte order. Fixed-width byte fields are padded
 * or cut to their declared length, and strings are converted between UTF-8 and code page 936.
 * CmdBuffer nests CmdHead, which nests CmdInfo and CmdCommand, and each nested part is serialised
 * into its own fixed slice.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// A derived Init must call base.Init first, then read fields in declaration order; that sequence
/// of Read calls is the wire layout. A derived ToArray writes its fields and then returns
/// base.ToArray().
/// </summary>
public abstract class StructBase
	{
		/// <summary>
		/// Null until Init is called, so any Read before Init throws NullReferenceException.
		/// </summary>
		protected MemoryStream mInputBuffer;
		/// <summary>
		/// Created once per instance and emptied by every ToArray call.
		/// </summary>
		protected MemoryStream mOutputBuffer = new MemoryStream();
		protected StructBase()
		{
		}
		/// <summary>
		/// Each element is followed by a comma, including the last: {1, 2} gives "1,2,". An empty
		/// array gives an empty string.
		/// </summary>
		protected string Array2String<T>(T[] value)
		{
			string result = string.Empty;
			foreach (var valueObj in value)
			{
				result = result + valueObj.ToString() + ",";
			}
			return result;
		}
		protected void WriteWord(ushort value)
		{
			// Writes 2 bytes in BitConverter's byte order; on a little-endian host, 0x1234 becomes
			// 34 12.
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteDWord(uint value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteByte(byte value)
		{
			mOutputBuffer.WriteByte(value);
		}
		protected void WriteFloat(float value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		/// <summary>
		/// WriteScore, WriteLongLong and WriteINT64 all write the same 8 bytes for an Int64.
		/// </summary>
		protected void WriteScore(Int64 value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		/// <summary>
		/// Writes 4 bytes: "Long" here is a 32-bit int, matching ReadLong.
		/// </summary>
		protected void WriteLong(int value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteLongLong(Int64 value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteDouble(double value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteUInt(uint value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteINT64(Int64 value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteTCHAR(char value)
		{
			// A C# char converts to 2 bytes (one UTF-16 code unit).
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteINT(int value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteCOLORREF(uint value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteWCHAR(ushort value)
		{
			byte[] temp = BitConverter.GetBytes(value);
			mOutputBuffer.Write(temp, 0, temp.Length);
		}
		protected void WriteBoolean(bool value)
		{
			// Always one byte: 1 for true, 0 for false.
			mOutputBuffer.WriteByte(Convert.ToByte(value));
		}
		/// <summary>
		/// value must be non-null, since its Length is read. A shorter array is passed to
		/// Memory.Polishing with the shortfall (a 5-byte name with size 32 gives 27), and exactly
		/// size bytes of the result are written. A longer array contributes only its first size
		/// bytes.
		/// </summary>
		protected void WriteBytes(byte[] value, int size)
		{
			if (value.Length < size)
			{
				value = Memory.Polishing(value, size - value.Length).ToArray();
			}
			mOutputBuffer.Write(value, 0, size);
		}
		/// <summary>
		/// Writes the string.
		/// </summary>
		/// <param name="str">The STR.</param>
		/// <param name="size">The size.</param>
		protected void WriteString(string str, int size)
		{
			byte[] value = null;
			if (str == null)
			{
				// A null string becomes size zero bytes.
				value = new byte[size];
			}
			else
			{
				Encoding utf8 = Encoding.GetEncoding(65001);
				Encoding gbk = Encoding.GetEncoding(936);
				// The string is encoded as UTF-8 (code page 65001), then converted to GBK (code
				// page 936), where a Chinese character takes 2 bytes. A result longer than size is
				// cut at size bytes by the Write below.
				value = Encoding.Convert(utf8, gbk, utf8.GetBytes(str));
				if (value.Length < size)
				{
					value = Memory.Polishing(value, size - value.Length).ToArray();
				}
			}
			mOutputBuffer.Write(value, 0, size);
		}
		protected ushort ReadWord()
		{
			int size = Marshal.SizeOf(typeof(ushort));
			byte[] buffer = new byte[size];
			// If fewer than 2 bytes remain, Read fills only what is left and the rest of the
			// buffer stays zero, so a short message yields zero-filled values instead of an error.
			// The fixed-width readers below behave the same way.
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToUInt16(buffer, 0);
		}
		/// <summary>
		/// size counts elements, not bytes: size = 3 reads 12 bytes and converts them at offsets 0,
		/// 4 and 8.
		/// </summary>
		protected uint[] ReadDwords(int size)
		{
			byte[] buffer = new byte[size * Marshal.SizeOf(typeof(uint))];
			mInputBuffer.Read(buffer, 0, size * Marshal.SizeOf(typeof(uint)));
			uint[] result = new uint[size];
			for (int i = 0; i < size; i++)
			{
				result[i] = BitConverter.ToUInt32(buffer, i * 4);
			}
			return result;
		}
		protected uint ReadDWord()
		{
			int size = Marshal.SizeOf(typeof(uint));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToUInt32(buffer, 0);
		}
		protected float ReadFloat()
		{
			int size = Marshal.SizeOf(typeof(float));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToSingle(buffer, 0);
		}
		protected byte ReadByte()
		{
			// Unlike the buffer-based readers, this throws at end of stream: ReadByte returns -1
			// and Convert.ToByte(-1) raises OverflowException.
			return Convert.ToByte(mInputBuffer.ReadByte());
		}
		protected Int64 ReadScore()
		{
			int size = Marshal.SizeOf(typeof(Int64));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToInt64(buffer, 0);
		}
		protected int ReadLong()
		{
			int size = Marshal.SizeOf(typeof(int));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToInt32(buffer, 0);
		}
		protected int[] ReadLongs(int size)
		{
			byte[] buffer = new byte[size * Marshal.SizeOf(typeof(int))];
			mInputBuffer.Read(buffer, 0, size * Marshal.SizeOf(typeof(int)));
			int[] result = new int[size];
			for (int i = 0; i < size; i++)
			{
				result[i] = BitConverter.ToInt32(buffer, i * 4);
			}
			return result;
		}
		protected Int64 ReadLongLong()
		{
			int size = Marshal.SizeOf(typeof(Int64));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToInt64(buffer, 0);
		}
		protected Int64[] ReadLongLongs(int size)
		{
			byte[] buffer = new byte[size * Marshal.SizeOf(typeof(Int64))];
			mInputBuffer.Read(buffer, 0, size * Marshal.SizeOf(typeof(Int64)));
			Int64[] result = new Int64[size];
			for (int i = 0; i < size; i++)
			{
				result[i] = BitConverter.ToInt64(buffer, i * 8);
			}
			return result;
		}
		protected double ReadDouble()
		{
			int size = Marshal.SizeOf(typeof(double));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToDouble(buffer, 0);
		}
		protected uint ReadUInt()
		{
			int size = Marshal.SizeOf(typeof(uint));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToUInt32(buffer, 0);
		}
		protected Int64 ReadINT64()
		{
			int size = Marshal.SizeOf(typeof(Int64));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToInt64(buffer, 0);
		}
		protected char ReadTCHAR()
		{
			int size = Marshal.SizeOf(typeof(char));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToChar(buffer, 0);
		}
		protected int ReadINT()
		{
			int size = Marshal.SizeOf(typeof(int));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToInt32(buffer, 0);
		}
		protected uint ReadCOLORREF()
		{
			int size = Marshal.SizeOf(typeof(uint));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToUInt32(buffer, 0);
		}
		protected ushort ReadWCHAR()
		{
			int size = Marshal.SizeOf(typeof(ushort));
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			return BitConverter.ToUInt16(buffer, 0);
		}
		protected bool ReadBoolean()
		{
			int size = 1;
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			// Reads one byte; BitConverter.ToBoolean gives true for any nonzero value.
			return BitConverter.ToBoolean(buffer, 0);
		}		
		protected char[] ReadTCHARs(int size)
		{
			byte[] buffer = new byte[size * Marshal.SizeOf(typeof(char))];
			mInputBuffer.Read(buffer, 0, size * Marshal.SizeOf(typeof(char)));
			char[] result = new char[size];
			for (int i = 0; i < size; i++)
			{
				result[i] = BitConverter.ToChar(buffer, i * 2);
			}
			return result;
		}
		/// <summary>
		/// One byte per element, each converted like ReadBoolean.
		/// </summary>
		protected bool[] ReadBooleans(int size)
		{
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			bool[] result = new bool[size];
			for (int i = 0; i < size; i++)
			{
				result[i] = BitConverter.ToBoolean(buffer, i);
			}
			return result;
		}
		/// <summary>
		/// Returns exactly size bytes, zero-filled past the end of the data. Derived Init methods
		/// use it to cut slices for nested structs.
		/// </summary>
		protected byte[] ReadBytes(int size)
		{
			byte[] result = new byte[size];
			mInputBuffer.Read(result, 0, size);
			return result;
		}
		/// <summary>
		/// Reads the string.
		/// </summary>
		/// <param name="size">The size.</param>
		/// <returns></returns>
		protected string ReadString(int size)
		{
			// Converts the GBK bytes to UTF-8, decodes them, and keeps only the text before the
			// first '\0', so zero padding is dropped. An all-zero buffer gives an empty string.
			byte[] buffer = new byte[size];
			mInputBuffer.Read(buffer, 0, size);
			Encoding Utf8 = Encoding.GetEncoding(65001);
			Encoding Gb = Encoding.GetEncoding(936);
			return Utf8.GetString(Encoding.Convert(Gb, Utf8, buffer)).Split('\0')[0];
		}
		/// <summary>
		/// A new stream replaces any previous one, so calling Init again starts reading from the
		/// beginning of the new data.
		/// </summary>
		public virtual void Init(byte[] data)
		{
			mInputBuffer = new MemoryStream(data);
		}
		/// <summary>
		/// Clearing the length after copying means consecutive ToArray calls do not accumulate;
		/// each call returns only what was written since the last one.
		/// </summary>
		public virtual byte[] ToArray()
		{
			byte[] data = mOutputBuffer.ToArray();
			mOutputBuffer.SetLength(0);
			return data;
		}
	}

	
	/// <summary>
	/// SOCKET_PACKAGE is the payload width that CmdBuffer writes after its header.
	/// </summary>
	class StructCommon
    {
        /// 版本标识
        public const int SOCKET_VER = 0x41;
        /// 缓冲长度
        public const int SOCKET_BUFFER = 5120;
        /// 网络数据包
        public const int SOCKET_PACKAGE = 5054;
    }
    /// <summary>
    /// The layout is the 8-byte CmdHead followed by the payload. Size is 8 + 5054 = 5062.
    /// </summary>
    public class CmdBuffer:StructBase
	{
		public byte[] cbBuffer;
		public CmdHead head = new CmdHead();
		public CmdBuffer()
		{
		}
		public static int Size
		{
			get { return CmdHead.Size + StructCommon.SOCKET_PACKAGE; }
		}
		public override byte[] ToArray()
		{
			// The head is serialised into its own 8-byte slice, and cbBuffer is padded or cut to
			// 5054 bytes, so outgoing packets are always 5062 bytes.
			WriteBytes(head.ToArray(), CmdHead.Size);
			WriteBytes(cbBuffer, StructCommon.SOCKET_PACKAGE);
			return base.ToArray();
		}
		public override void Init(byte[] data)
		{
			base.Init(data);
			head.Init(ReadBytes(CmdHead.Size));
			// The payload takes everything after the header, so its length is data.Length - 8
			// rather than a fixed 5054. Data shorter than 8 bytes gives a negative length, and
			// allocating the array then throws.
			cbBuffer = ReadBytes(data.Length - CmdHead.Size);
		}
	}
	/// <summary>
	/// 2 + 1 + 1 = 4 bytes: a size word, a check byte and a version byte.
	/// </summary>
	public class CmdInfo : StructBase
	{
		public ushort wDataSize;	
		public byte cbCheckCode;
		/// <summary>
		/// 网络消息版本号
		/// </summary>
		public byte cbMessageVer;
		public CmdInfo()
		{
		}
		public static int Size
		{
			get { return sizeof(ushort) + sizeof(byte) + sizeof(byte); }
		}
		public override byte[] ToArray()
		{
			WriteWord(wDataSize);
			WriteByte(cbCheckCode);
			WriteByte(cbMessageVer);
			return base.ToArray();
		}
		public override void Init(byte[] data)
		{
			base.Init(data);
			wDataSize = ReadWord();
			cbCheckCode = ReadByte();
			cbMessageVer = ReadByte();
		}
	}
	/// <summary>
	/// 4 + 4 = 8 bytes: CmdInfo first, then CmdCommand.
	/// </summary>
	public class CmdHead : StructBase
	{
		public CmdInfo cmdInfo = new CmdInfo();
		public CmdCommand cmdCommand = new CmdCommand();
		public CmdHead()
		{
		}
		public static int Size
		{
			get { return CmdInfo.Size + CmdCommand.Size; }
		}
		public override byte[] ToArray()
		{
			// Each nested ToArray empties its own output buffer, so repeated serialisation of the
			// head does not grow the nested parts.
			WriteBytes(cmdInfo.ToArray(), CmdInfo.Size);
			WriteBytes(cmdCommand.ToArray(), CmdCommand.Size);
			return base.ToArray();
		}
		public override void Init(byte[] data)
		{
			base.Init(data);
			cmdInfo.Init(ReadBytes(CmdInfo.Size));
			cmdCommand.Init(ReadBytes(CmdCommand.Size));
		}
	}
	/// <summary>
	/// 4 bytes: the main command ID, then the sub command ID.
	/// </summary>
	public class CmdCommand : StructBase
	{
		/// <summary>
		/// 主命令
		/// </summary>
		public ushort wMainCmdID;
		/// <summary>
		/// 子命令
		/// </summary>
		public ushort wSubCmdID;
		public CmdCommand()
		{
		}
		public static int Size
		{
			get { return sizeof(ushort) + sizeof(ushort); }
		}
		public override byte[] ToArray()
		{
			WriteWord(wMainCmdID);
			WriteWord(wSubCmdID);
			return base.ToArray();
		}
		public override void Init(byte[] data)
		{
			base.Init(data);
			wMainCmdID = ReadWord();
			wSubCmdID = ReadWord();
		}
	}

	/// <summary>
	/// Each sentinel has all bits set for its width, for example 0xFFFF for a ushort table or chair
	/// number.
	/// </summary>
	class Template
    {
        public const byte INVALID_BYTE = 0xFF;
        public const ushort INVALID_WORD = 0xFFFF;
        public const uint INVALID_DWORD = 0xFFFFFFFF;
        public const ushort INVALID_TABLE = 0xFFFF;
        public const ushort INVALID_CHAIR = 0xFFFF;
    }
    /// <summary>
    /// 会话类型定义
    /// </summary>
    public class CTNT_DeviceType
	{
		/// PC
		public const int DT_PC = 0x01;
		/// 手机
		public const int DT_ANDROID = 0x02;
		/// IOS
		public const int DT_IOS = 0x04;
		/// 手机Phone
		public const int DT_WINPHONE = 0x08;
		/// 浏览器
		public const int DT_WEB = 0x16;
	}

	/// 长度定义:为了避免字符串长度定义上的结尾没有\0所以统一定义为最大长度+1
	public sealed class CTNT_Length
	{
		#region 定义类型长度

		/// <summary>
		/// 用户帐号长度
		/// </summary>
		public const int L_NAME = 32;
		/// <summary>
		/// 用户密码长度
		/// </summary>
		public const int L_PASS = 33;
		/// <summary>
		/// 联系邮件
		/// </summary>
		public const int L_EMAIL = 32;
		/// <summary>
		/// 社团名字
		/// </summary>
		public const int L_GROUP = 32;
		/// <summary>
		/// 机器序列
		/// </summary>
		public const int L_COMPUTER_ID = 33;
		/// <summary>
		/// 客户端IP信息(如：192.168.0.22)
		/// </summary>
		public const int L_CLIENT_IP = 16;
		/// <summary>
		/// 个性签名
		/// </summary>
		public const int L_UNDER_WRITE = 32;
		/// <summary>
		/// 用户登录入口
		/// </summary>
		public const int L_USER_ENTRY_POINT = 16;
		/// <summary>
		/// 错误记录定义长度
		/// </summary>
		public const int L_GP_LOGON_ERROR = 128;


		/// <summary>
		/// 服务器登录错误记录定义长度，注意跟CMD_GP_ServerLogonResult 配套
		/// </summary>
		public const int L_GR_LOGON_ERROR = L_GP_LOGON_ERROR;

		/// <summary>
		/// 服务器TOKEN(随机串+加密方式(参考PasswordEncryptionType))
		/// </summary>
		public const int L_SERVER_TOKEN = 33;

		/// <summary>
		/// 不包含枚举类型的锁定串
		/// </summary>
		public const int L_RANDOM_TOKEN = 17;

		#region 服务站点定义

		/// <summary>
		/// 游戏种类名字
		/// </summary>
		public const int L_TYPE_NAME = 32;
		/// <summary>
		/// 游戏类型名字
		/// </summary>
		public const int L_KIND_NAME = 32;
		/// <summary>
		/// 游戏场站名字
		/// </summary>
		public const int L_STATION_NAME = 32;
		/// <summary>
		/// 游戏服务器名字
		/// </summary>
		public const int L_SERVER_NAME = 32;
		/// <summary>
		/// 游戏桌子说明
		/// </summary>
		public const int L_PROCESS_NAME = 32;
		#endregion

		#region 类型定义长度

		/// <summary>
		/// 附加信息数据包
		/// </summary>
		public const int L_ANDROID_INFO = 128;

		#endregion
		#endregion
		/// <summary>
		/// 桌子状态描述
		/// </summary>
		public const int L_TABLE_STATUS = 512;
		/// <summary>
		/// 桌子通知说明
		/// </summary>
		public const int L_TABLE_NOTE = 16;
		public CTNT_Length()
		{
		}
	}
	/// 其他相关定义
	class CTNT_Othre
    {
        /// 游戏子模块数量最大
        public const int O_MODULE_COUNT = 9;
        /// 游戏种类结束值
        public const int O_ACTIVE_KIND_ID = 0xFF;

        /// 游戏头像个数定义
        public const int O_FACE_COUNT = 24;
        /// 性别数量定义
        public const int O_GENDER_COUNT = 3;
        /// <summary>
        /// 未登录默认账号状态
        /// </summary>
        public const int ACC_ERR = 0;
        /// <summary>
        /// 正常账号状态
        /// </summary>
        public const int ACC_NOR = 1; 
        /// <summary>
        /// 加密账号状态 备用
        /// </summary>
        public const int ACC_YK0 = 10;
        /// <summary>
        /// 加密账号状态 备用
        /// </summary>
        public const int ACC_YK1 = 10;
        /// <summary>
        /// 机器人登录账号状态
        /// </summary>
        public const int ACC_ROBOT = 100;
    }

	/// 数据余量定义
	public sealed class CTNT_Size
	{
		/// DWORD
		public const int SIZEOF_DWORD = sizeof(uint);
		/// <summary>
		/// SIZEOF_DWORD is sizeof(uint), which is 4.
		/// </summary>
		public CTNT_Size()
		{
		}
	}
	/// 默认协议定义

	public class CTNT_UserEntryPoint
	{
		/// <summary>
		/// Three single-byte characters, well under the 16-byte L_USER_ENTRY_POINT width.
		/// </summary>
		public const string UEP_UserEntryPoint = "www";
	}
