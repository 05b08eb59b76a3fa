/*
 * Reads and writes key/value pairs in Windows INI files through the Win32 private-profile
 * functions, using ANSI strings. TryGetValue builds on GetIniValue and treats a blank result as
 * missing.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace pririNix
{
    public class IniUtil
    {
        #region External Methods
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern long WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);
        #endregion

        public static string GetIniValue(string Section, string Key, string iniPath)
        {
            // nSize counts the terminating null, so values longer than 254 characters come back
            // truncated.
            StringBuilder sb = new StringBuilder(255);
            // The empty default makes a missing section, key or file indistinguishable from an
            // empty value.
            GetPrivateProfileString(Section, Key, "", sb, sb.Capacity, iniPath);

            return sb.ToString();
        }

        public static bool TryGetValue(string Section, string Key, string iniPath,out string retVal)
        {
            retVal = GetIniValue(Section, Key, iniPath);
            // A whitespace-only value also counts as absent, though retVal still holds it.
            return !string.IsNullOrWhiteSpace(retVal);
        }

        public static void SetIniValue(string Section, string Key, string Value, string iniPath)
        {
            // The API's success result is ignored, so a failed write goes unreported.
            WritePrivateProfileString(Section, Key, Value, iniPath);
        }
    }
}
