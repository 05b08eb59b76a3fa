/*
 * Runs a host window that fills one tab per module. On load it reads an encrypted key and an
 * optional login password from the INI file, and may prompt for the password. It then loads every
 * DLL in the module folder and creates the class named after each file. Two built-in modules are
 * added, all modules are sorted by Info.TabIndex, and each module's form is hosted in a tab
 * colored by its category. The tabs are then switched to owner drawing. A 500 ms timer from the
 * designer part ends matching browser processes while Config.CLOSE_AD is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace pririNix
{
    public partial class FormMain : Form
    {
        public FormMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filled during Load, then cleared and refilled in TabIndex order, so its order matches
        /// the tab order.
        /// </summary>
        public List<nortevikCommon> moduleList = new List<nortevikCommon>();

        #region イベント（Form）
        /// <summary>
        /// Any exception that escapes the inner handlers is shown as an initialization error, and
        /// the form stays open with whatever tabs were already added.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            try
            {
                this.Text += (Program.IsRunningAsAdministrator()) ? " 【管理者】" : "";

                if (!Directory.Exists(Path.GetDirectoryName(Config.INI_FILE)))
                {
                    // 設定フォルダ作成
                    Directory.CreateDirectory(Path.GetDirectoryName(Config.INI_FILE));
                }

                // Key and password failures are handled in their own catch below, so module
                // loading still runs after a recoverable failure.
                try
                {
                    // INIファイルから暗号キーを取得
                    if (IniUtil.TryGetValue(Const.NORTEVIK_SECTION_NAME, Const.NORTEVIK_KEY_NAME, Config.INI_FILE, out string keyCrypt))
                    {
                        // The stored key is encrypted with the default key; its decrypted value
                        // becomes the user key that later password entries are decrypted with.
                        Config.KEY_USER = AesUtil.AESDecrypt256(keyCrypt, Config.KEY_DEFAULT);
                    }
                    else
                    {
                        // 暗号キーがINIからなければキー登録 ※初回起動時
                        FormSetKey setKey = new FormSetKey();
                        // With no key entry in the INI, the registration dialog runs modally
                        // before the password checks below.
                        setKey.ShowDialog();
                    }

                    // INIファイルからパスワードを取得
                    if (IniUtil.TryGetValue(Const.NORTEVIK_SECTION_NAME, Const.NORTEVIK_SAVE_PW_NAME, Config.INI_FILE, out string pwCrypt))
                    {
                        string pwDec = AesUtil.AESDecrypt256(pwCrypt, Config.KEY_USER);
                        // The login prompt appears only when the decrypted save flag equals
                        // INI_VALUE_OK; otherwise startup continues without authentication.
                        if (Const.INI_VALUE_OK.Equals(pwDec))
                        {
                            // パスワード認証
                            string iPw = "";

                            // The '*' argument masks the typed characters; cancelling is treated
                            // like an empty entry and ends the process.
                            if (Utils.InputBox("パスワード認証", "ログインパスワードを入力してください。", ref iPw, '*') == DialogResult.OK)
                            {
                                // INIファイルからパスワードを取得
                                if (IniUtil.TryGetValue(Const.NORTEVIK_SECTION_NAME, Const.NORTEVIK_USER_PW_NAME, Config.INI_FILE, out pwCrypt))
                                {
                                    // The typed text must equal the decrypted stored password
                                    // exactly (ordinal, case-sensitive).
                                    if (!(iPw.Equals(AesUtil.AESDecrypt256(pwCrypt, Config.KEY_USER))))
                                    {
                                        MessageBox.Show("パスワードが違います。終了します。");
                                        // Environment.Exit ends the process at once with code -1,
                                        // so no later step of Load runs.
                                        Environment.Exit(-1);
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show("パスワードが入力されていません。終了します。");
                                Environment.Exit(-1);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // パスワードが登録されていれば認証できないため終了
                    if (IniUtil.TryGetValue(Const.NORTEVIK_SECTION_NAME, Const.NORTEVIK_USER_PW_NAME, Config.INI_FILE, out _))
                    {
                        // Once a user password is registered, failing to decrypt means it cannot
                        // be verified, so the process ends instead of offering to continue.
                        MessageBox.Show("暗号キーまたはパスワードの読み込みに失敗しました。終了します。");
                        Environment.Exit(-1);
                    }
                    if (MessageBox.Show("暗号キーまたはパスワードの読み込みに失敗しました。続行しますか？", "認証エラー", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                    {
                        Application.Exit();
                    }
                }

                // Creating the folder first keeps Directory.GetFiles from throwing when it is
                // missing.
                if (!Directory.Exists(Config.MODULE_PATH))
                {
                    // モジュールフォルダ作成
                    Directory.CreateDirectory(Config.MODULE_PATH);
                }

                // ファイル一覧取得
                string[] files = Directory.GetFiles(Config.MODULE_PATH, "*.dll");
                // Only a warning: the built-in tabs are still added below.
                if (files.Length < 1)
                {
                    // ダイアログ表示
                    MessageBox.Show("適切なモジュールがありません。" + Environment.NewLine + "アプリケーションフォルダー配下にモジュール（dll）をコピーしてください。", Const.PROC_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // Collects failed module names joined with " , ", for example "A , B".
                string errModuleName = string.Empty;
                foreach (string file in files)
                {
                    string moduleName = Path.GetFileNameWithoutExtension(file);

                    // For example, Foo.dll must contain the type "pririNix.Foo.cFoo".
                    string fullName = string.Format("pririNix.{0}.c{0}", moduleName);
                    try
                    {
                        // Any exception from loading or from GetTypes sends the module to the
                        // failure list in the catch below.
                        Assembly assembly = Assembly.LoadFile(file);
                        foreach (Type t in assembly.GetTypes())
                        {
                            // Only a public class with that exact full name is used; a DLL without
                            // one adds nothing and is not listed as failed.
                            if (t.IsClass && !t.IsNotPublic && (t.FullName).Equals(fullName))
                            {
                                // The "as" cast gives null when the type does not derive from
                                // nortevikCommon, and that module is then listed as failed.
                                nortevikCommon module = Activator.CreateInstance(t) as nortevikCommon;

                                if (module != null)
                                {
                                    moduleList.Add(module);
                                }
                                else
                                {
                                    // 必要Class無ければエラーリストに登録  
                                    if (!string.IsNullOrWhiteSpace(errModuleName))
                                    {
                                        errModuleName += " , ";
                                    }
                                    errModuleName += moduleName;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // 必要Class無ければエラーリストに登録  
                        if (!string.IsNullOrWhiteSpace(errModuleName))
                        {
                            errModuleName += " , ";
                        }
                        errModuleName += moduleName;
                    }
                }

                // The built-in modules come after the plugins but are placed by their own TabIndex
                // in the sort below.
                moduleList.Add(new nortevikAbout());
                moduleList.Add(new nortevikConfig());

                if (!string.IsNullOrWhiteSpace(errModuleName))
                {
                    MessageBox.Show(string.Format("次のモジュールはロードに失敗しました。{0}He said that I was crazy, but look at me now!!", errModuleName), "ロードエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Keyed by module instance with TabIndex as the value; equal TabIndex values are
                // allowed, and OrderBy is stable, so ties keep their enumeration order.
                Dictionary<nortevikCommon, int> moduleSet = new Dictionary<nortevikCommon, int>();

                foreach (nortevikCommon mt in moduleList)
                {
                    moduleSet.Add(mt, mt.Info.TabIndex);
                }

                var moduleListSort = moduleSet.OrderBy(x => x.Value);

                // The list is rebuilt in the same order the tabs are created.
                moduleList.Clear();
                foreach (var ms in moduleListSort)
                {
                    moduleList.Add(ms.Key);

                    TabAdd(ms.Key);
                }

                // 広告ウィンドウを閉じて開始
                if (IniUtil.TryGetValue(Const.INI_SECTION_OTHER, Const.INI_KEY_CLOSE_AD, Config.INI_FILE, out string value1))
                {
                    // Set only when the value is exactly INI_VALUE_OK; a missing entry enables it
                    // by default.
                    Config.CLOSE_AD = (Const.INI_VALUE_OK.Equals(value1));
                }
                else
                {
                    Config.CLOSE_AD = true;
                }
                // Started after CLOSE_AD is set, so the first tick already sees the setting.
                timer1.Start();

                // Owner drawing is switched on after the tabs exist; ControlGroup_DrawItem then
                // paints every tab header.
                tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
                tabControl1.DrawItem += new DrawItemEventHandler(ControlGroup_DrawItem);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "初期化エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The selected tab is filled with its page's BackColor at full opacity, and its text is
        /// centered both ways. Other tabs get the same color at alpha 50 of 255 and text at a fixed
        /// 5 px from the top.
        /// </summary>
        private void ControlGroup_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                if (e.Index == tabControl1.SelectedIndex)
                {
                    //選択されているタブのインデックスと同じなら、黒色の文字を描く
                    switch (e.Index)
                    {
                        default:

                            //マジックナンバーで多少の位置補正をしていますが、もっとスマートな方法がありそうですね。

                            Brush bs = new SolidBrush(tabControl1.TabPages[e.Index].BackColor);
                            Rectangle r = e.Bounds;

                            // The fill starts 4 px in from the left edge of the tab bounds.
                            e.Graphics.FillRectangle(bs, r.X + 4, r.Y + 0, r.Width - 4, r.Height);
                            bs.Dispose();

                            SizeF sizeF = e.Graphics.MeasureString(tabControl1.TabPages[e.Index].Text, e.Font);

                            // Centering: with bounds 80 px wide and text 40 px wide, x = Left +
                            // (80 - 40) / 2 = Left + 20; the +1 nudges it one pixel down.
                            e.Graphics.DrawString(tabControl1.TabPages[e.Index].Text,
                                e.Font, Brushes.Black, e.Bounds.Left + (e.Bounds.Width - sizeF.Width) / 2f, e.Bounds.Top + (e.Bounds.Height - sizeF.Height) / 2f + 1);
                            break;

                    }
                }
                else
                {
                    switch (e.Index)
                    {
                        default:

                            Brush bs = new SolidBrush(Color.FromArgb(50, tabControl1.TabPages[e.Index].BackColor));
                            Rectangle r = e.Bounds;

                            // The fill is 6 px taller than the bounds.
                            e.Graphics.FillRectangle(bs, r.X, r.Y - 0, r.Width, r.Height + 6);
                            bs.Dispose();

                            SizeF sizeF = e.Graphics.MeasureString(tabControl1.TabPages[e.Index].Text, e.Font);

                            e.Graphics.DrawString(tabControl1.TabPages[e.Index].Text,
                                e.Font, Brushes.Black, e.Bounds.Left + (e.Bounds.Width - sizeF.Width) / 2f, e.Bounds.Top + 5);
                            break;
                    }

                }
            }
            catch (Exception err)
            {
                // Shown per failed paint, so a repeating error can show repeated boxes.
                MessageBox.Show(err.Message, "ERROR: ControlGroup_DrawItem", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Builds one tab page with a scrollable docked panel and embeds the module's form in it.
        /// The page color follows the module category; an unmatched category keeps the default back
        /// color.
        /// </summary>
        private void TabAdd(nortevikCommon module)
        {
            System.Windows.Forms.TabPage tabPage1 = new System.Windows.Forms.TabPage();
            tabPage1.Padding = new System.Windows.Forms.Padding(0);
            tabPage1.Size = new System.Drawing.Size(315, 186);
            tabPage1.TabIndex = 0;
            tabPage1.Text = module.Info.TabTitle;
            tabPage1.UseVisualStyleBackColor = true;

            switch (module.Info.Category)
            {
                case nortevikCommon.ModuleCategory.Execute:
                    tabPage1.BackColor = System.Drawing.Color.Lime;
                    break;

                case nortevikCommon.ModuleCategory.Util:
                    tabPage1.BackColor = System.Drawing.Color.LightSteelBlue;
                    break;

                case nortevikCommon.ModuleCategory.Contents:
                    tabPage1.BackColor = System.Drawing.Color.LightGray;
                    break;

                case nortevikCommon.ModuleCategory.Event:
                    tabPage1.BackColor = System.Drawing.Color.LightPink;
                    break;
            }

            // The page is added to the tab control before it is filled, so the tab is created even
            // when the module has no form.
            this.tabControl1.Controls.Add(tabPage1);

            // タブページにパネルを追加
            System.Windows.Forms.Panel panelTemp = new Panel();
            panelTemp.Dock = DockStyle.Fill;
            panelTemp.AutoScroll = true;
            tabPage1.Controls.Add(panelTemp);

            if (module.ModuleForm != null)
            {
                // A Form must stop being top-level before it can be added to another control's
                // Controls collection.
                module.ModuleForm.TopLevel = false;
                // Without DockFill the form keeps its own size, and the AutoScroll panel scrolls
                // when the form is larger than the tab.
                if (module.Info.DockFill)
                {
                    module.ModuleForm.Dock = DockStyle.Fill;
                }
                module.ModuleForm.AutoScroll = true;
                module.ModuleForm.FormBorderStyle = FormBorderStyle.None;
                module.ModuleForm.BackColor = Color.White;

                panelTemp.Controls.Add(module.ModuleForm);
                // Child forms start hidden, so Show is needed for the content to appear.
                module.ModuleForm.Show();
            }
        }
        #endregion

        #region イベント（Control）

        /// <summary>
        /// While CLOSE_AD is set, every tick scans processes named "iexplore" and ends those whose
        /// main window title matches one of the three tests. Every Process object is disposed
        /// whether or not it was ended.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Config.CLOSE_AD)
            {
                foreach (Process pp in System.Diagnostics.Process.GetProcessesByName("iexplore"))
                {
                    // The first title must match exactly; the other two only need to appear within
                    // the title.
                    if (pp.MainWindowTitle.Equals("補助電源 - ブートローダーアプリケーション"))
                    {
                        pp.Kill();
                    }
                    else if (pp.MainWindowTitle.Contains("Network.Advertisement.DeckFriendJump"))
                    {
                        pp.Kill();
                    }
                    else if (pp.MainWindowTitle.Contains("神綺杯"))
                    {
                        pp.Kill();
                    }
                    pp.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// P/Invoke declaration of the Win32 display-settings query, filled through the DEVMODE
        /// structure below.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref DEVMODE lpDevMode);

        /// <summary>
        /// Sequential layout with CharSet.Ansi makes each ByValTStr field a fixed block of 32
        /// single-byte characters, following the ANSI form of the Win32 structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DEVMODE
        {
            private const int CCHDEVICENAME = 32;
            private const int CCHFORMNAME = 32;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
            public string dmDeviceName;
            public Int16 dmSpecVersion;
            public Int16 dmDriverVersion;
            /// <summary>
            /// The Win32 call reads dmSize to know how large the passed structure is.
            /// </summary>
            public Int16 dmSize;
            public Int16 dmDriverExtra;
            public int dmFields;
            /// <summary>
            /// dmPositionX through dmDisplayFixedOutput lay out the display variant of the Win32
            /// union. ScreenOrientation is an int-backed enum, so it keeps the 4-byte slot.
            /// </summary>
            public int dmPositionX;
            public int dmPositionY;
            public ScreenOrientation dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public Int16 dmColor;
            public Int16 dmDuplex;
            public Int16 dmYResolution;
            public Int16 dmTTOption;
            public Int16 dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
            public string dmFormName;
            public Int16 dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }
    }
}
