/*
 * Holds process-wide settings as static fields set when the type is first used: the assembly
 * version, the executable's folder, a module folder and an INI path beneath it, an environment
 * object, key strings, and default file names. Most fields are writable, so other code can change
 * them at run time.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace pririNix
{
    public class Config
    {
        public static string MAIN_VER = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>
        /// Every path below is built from this folder, so it must be computed first; static fields
        /// initialize in textual order.
        /// </summary>
        public static string MAIN_PATH = Path.GetDirectoryName(Application.ExecutablePath);
        public static string MODULE_PATH = Path.Combine(MAIN_PATH, @"module");
        /// <summary>
        /// For an executable C:\App\tool.exe this gives C:\App\_Conf\tool.ini.
        /// </summary>
        public static string INI_FILE = MAIN_PATH + @"\_Conf\" + Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".ini";

        public static MabiEnvironment MABI_CONFIG = new MabiEnvironment("LUB");
        /// <summary>
        /// It has no initial value here, so it stays null until it is assigned.
        /// </summary>
        public static string MABI_PATH;
        /// <summary>
        /// This is a fixed Base64 string marked readonly, unlike KEY_USER, which can be replaced.
        /// </summary>
        public readonly static string KEY_DEFAULT = "MzMsMiAyNC0zNywxNyAtMSs1MDM2Mi0zMDN8MSwzIDIzLTI3LDE3LTcrNTA0MTktNTkyfDIsMzMgNy0xLDQgNCA1MDUxNS04MDV8NSAzMC0zMyAxLDE3KzUwNDY2LTE5Nyw0LDEgMTcgOS05KzUwNTA5LTgxMSw1IDUtMywxNy0xNys1MDQ4OC05NTl8NSAxNy0yNCwzMy04KzUwNTQ3LTYwOSwzMy03IDI0IDMyLTUrNTA2MjAtNzU2fDQtMyAzMS01LDE3LTE2KzUwNzM0LTcwM3swfDF8MnwzfDR8NXw2fDd8OHw5fDEwfDExfDEyfDEzfDE0fDE1fDE2fDE3fDE4fDE5fDIwfDIxfDIyfDIzfDI0fDI1fDI2fDI3fDI4fDI5fDMwfDMxfDMyfDMzfDM0fDM1fDM2fDM3fDM4fDM5fDQwfDQxfDQyfDQzfDQ0fDQ1fDQ2fDQ3fDQ4fDQ5fDUwfDUxfDUyfDUzfDU0fDU1fDU2fDU3fDU4fDU5fDYwfDYxfDYyfDYzfDY0fDY1fDY2fDY3fDY4fDY5fDcwfDcxfDcyfDczfDc0fDc1fDc2fDc3fDc4fDc5fDgwfDgxfDgyfDgzfDg0fDg1fDg2fDg3fDg4fDg5fDkwfDkxfDkyfDkzfDk0fDk1fDk2fDk3fDk4fDk5fDEwMHwxMDF8MTAyfDEwM3wxMDR8MTA1fDEwNnwxMDd8MTA4fDEwOXwxMTB8MTExfDExMnwxMTN8MTE0fDExNXwxMTZ8MTE3fDExOHwxMTl8MTIwfDEyMXwxMjJ8MTIzfDEyNHwxMjV8MTI2fDEyN3wxMjh8MTI5fDEzMHwxMzF8MTMyfDEzM3wxMzR8MTM1fDEzNnwxMzd8fGknJCMmJSFeKyEhKismXiY0JV4lJCYlXiMoQCEnMjMjJjVmZ2RncmZEZCMlISMlJCFASCMkYHx9OnwlQHx7IyV8U3xeJCREJCVEc2Q1MjEwOjt0ciQ1fGIjYnxhJGR8JCFmIzU4NGYhQzRDRGMkZlJHMTN8REZiIyMkNiZmMTg2OTY1MzQyMTExNTExOTU2ODkzMTM3MzI5NTEzMTIxMjk1OTY2OTc0MTQ0ODY3MzEzNDk5NzEyODc5MTM0MjQ4OTM1MjU0OTg2OTQ0OTE2NTg0NTU4NzY5NDIzMzY2Nzk3Mzc5NzI3NDQ1MzI5MzY5MnwxZmRzIyRrNTIxfGFkZnNsa2p3YXEyN3NlYTcyaXUxNWthJTQkKEBGIVwiY3MtMTUxMDEkfGNzLWFuc1wiIWNzLXRhbmdhcnNjYW5cIXxjcy13YW1kZXVrIXx8JCgqREpla2VkZmtmKSRAfHI2Mzc4fA==";
        /// <summary>
        /// An empty string is the starting value until a user key is stored here.
        /// </summary>
        public static string KEY_USER = string.Empty;
        /// <summary>
        /// The two single files that the backup takes from the game's user folder.
        /// </summary>
        public static string FILE_SCRIPT = "script.txt";
        public static string FILE_DEFAULT = "default.txt";
        /// <summary>
        /// This is a writable static flag that starts as true.
        /// </summary>
        public static bool CLOSE_AD = true;
    }
}
