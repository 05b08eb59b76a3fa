using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace pririNix
{
    public class Utils
    {
        /// <summary>
        /// A modal box with one text field. The field's text is handed back in value whichever
        /// button closes the box.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, ref string value, char passwordChar)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            label.AutoSize = true;
            textBox.Text = value;
            textBox.PasswordChar = passwordChar;
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;

            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();
            value = textBox.Text;
            form.Dispose();
            return dialogResult;
        }

        /// <summary>
        /// CurrentMajorVersionNumber is 10 from Windows 10 on; older systems and other platforms
        /// have no such value.
        /// </summary>
        public static bool IsWindows10()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                return key != null && key.GetValue("CurrentMajorVersionNumber") is int major && major == 10;
            }
        }

        /// <summary>
        /// A module's own settings file: &lt;module&gt;.ini in the folder of Config.INI_FILE.
        /// </summary>
        private static string ModuleIniFile(string module)
        {
            return Path.Combine(Path.GetDirectoryName(Config.INI_FILE), module + ".ini");
        }

        public static void SaveModuleIni(string module, string section, string key, string value)
        {
            IniUtil.SetIniValue(section, key, value, ModuleIniFile(module));
        }

        /// <summary>
        /// A missing key gives "".
        /// </summary>
        public static string LoadModuleIni(string module, string section, string key)
        {
            return IniUtil.GetIniValue(section, key, ModuleIniFile(module));
        }
    }
}
