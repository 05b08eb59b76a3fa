/*
 * Entry point that runs the message loop on FormMain, plus a check of whether the current Windows
 * identity belongs to the Administrators role.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;

namespace pririNix
{
    public static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must come before any window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }

        /// <summary>
        /// 管理者として実行中か
        /// </summary>
        public static bool IsRunningAsAdministrator()
        {
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
