/// <summary>
/// 常量定义：字段长度和服务器地址（指向本机的服务器）
/// </summary>
public class Define
{
    public const int NAME_LEN = 32;
    /// <summary>
    /// The 33-byte lengths are one byte more than the 32 hex characters MD5Tool.Encrypt returns.
    /// </summary>
    public const int PASS_LEN = 33;
    public const int LEN_MACHINE_ID = 33;
    public const int LEN_MD5 = 33;
    public const int LEN_LINE = 16;
    public const int MAX_CHAR_CHATMESSAGE = 128;
    public const int MAX_SIZE_CHUNK = 2048;

    /// <summary>
    /// Host name and IP both point at the local machine; the socket and web ports differ.
    /// </summary>
    public const string LOGIN_SERVER_HOST = "localhost";
    public const string LOGIN_SERVER_IP = "127.0.0.1";
    public const int LOGIN_SERVER_PORT = 16800;
    public const string Web_server = "http://localhost:16880";
}
