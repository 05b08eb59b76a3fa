using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace pririNix
{
    /// <summary>
    /// The game's folder and client version on this PC, and the server's version read from an
    /// address. Nothing here throws: a value that cannot be read stays "" or 0.
    /// </summary>
    public class MabiEnvironment
    {
        public string MabinogiDir { get; } = "";
        public int LocalVersion { get; }
        public int Version { get; }

        public MabiEnvironment(string address)
        {
            try
            {
                // The installer records the game's folder in the registry.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Nexon\Mabinogi"))
                {
                    string dir = key?.GetValue("ExecutablePath") as string;
                    if (!string.IsNullOrEmpty(dir))
                    {
                        MabinogiDir = dir.EndsWith(@"\") || dir.EndsWith("/") ? dir : dir + Path.DirectorySeparatorChar;
                    }
                }
                if (MabinogiDir.Length > 0 && File.Exists(MabinogiDir + "version.dat"))
                {
                    LocalVersion = BitConverter.ToInt32(File.ReadAllBytes(MabinogiDir + "version.dat"), 0);
                }
            }
            catch (Exception)
            {
            }

            if (address.StartsWith("http://") || address.StartsWith("https://"))
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        Match number = Regex.Match(client.DownloadString(address), @"\d+");
                        Version = number.Success ? int.Parse(number.Value) : 0;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
