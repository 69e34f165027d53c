/*
 * Opens HKLM\SOFTWARE\{key} and returns its InstallPath value, or null when the key is missing or
 * the value is not a string.
 */
using Microsoft.Win32;

namespace Regedit
{
    /// <summary>
    /// 读取注册表中游戏的安装路径（Windows）
    /// </summary>
    public class Regedit
    {
        public static string getInstallPath(string key)
        {
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\" + key))
            {
                return regKey == null ? null : regKey.GetValue("InstallPath") as string;
            }
        }
    }
}
