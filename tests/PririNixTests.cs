/*
 * Exercises the main program's start-up: registering the key, checking the password, loading
 * modules into tabs, the Config and About tabs, and the AES and INI helpers. NewInstall points
 * Config at a new temp folder and resets the user key and the close-ad flag. WriteIni stores the
 * key encrypted with Config.KEY_DEFAULT and the other two values encrypted with that key. Dialogs
 * raised while FormMain starts are answered by a Ui from a list of actions or button texts. Starts
 * that end the program run in a child mono process, whose Main here drives the dialogs and prints
 * their messages for the parent to check.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using pririNix;
using Xunit;

public class PririNixTests
{
    /// <summary>A new, empty program folder: its INI and module folder in a temp folder.</summary>
    public static string NewInstall()
    {
        // Only a path: nothing is created here, and callers create the folders they need.
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Config.INI_FILE = dir + @"\_Conf\pririNix.ini";
        Config.MODULE_PATH = Path.Combine(dir, "module");
        Config.KEY_USER = "";
        Config.CLOSE_AD = true;
        return dir;
    }

    static void WriteIni(string key, string savePass, string password)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Config.INI_FILE));
        // The key is stored encrypted with KEY_DEFAULT, and the two values after it are encrypted
        // with the key itself, so a wrong stored key leaves them unreadable.
        IniUtil.SetIniValue("config", "key", AesUtil.AESEncrypt256(key, Config.KEY_DEFAULT), Config.INI_FILE);
        IniUtil.SetIniValue("config", "saveUserPass", AesUtil.AESEncrypt256(savePass, key), Config.INI_FILE);
        IniUtil.SetIniValue("config", "user", AesUtil.AESEncrypt256(password, key), Config.INI_FILE);
    }

    /// <summary>
    /// Returns an action that fills the dialog's first text box and clicks the named button.
    /// </summary>
    static Action<Form> Type(string text, string button) => f => { Ui.All<TextBox>(f).First().Text = text; Ui.Click(f, button); };

    static FormMain Start()
    {
        var main = new FormMain();
        main.Show();
        return main;
    }

    [Fact]
    public void FirstStartAsksForTheKeyAndTheNextStartReadsIt()
    {
        NewInstall();
        // The first answer registers "secret"; "OK" then closes the message about missing modules,
        // since the module folder does not exist.
        using (var ui = new Ui(Type("secret", "登録"), "OK"))
        using (Start())
        {
            Assert.Equal(new[] { "暗号キー登録", "適切なモジュールがありません。" + Environment.NewLine + "アプリケーションフォルダー配下にモジュール（dll）をコピーしてください。" }, ui.Shown);
        }
        // Read back with upper-case names, which still find the value because INI names match
        // without case.
        Assert.Equal("secret", AesUtil.AESDecrypt256(IniUtil.GetIniValue("CONFIG", "KEY", Config.INI_FILE), Config.KEY_DEFAULT));

        // Cleared so the second start has to load the key from the INI; only the missing-modules
        // message appears this time.
        Config.KEY_USER = "";
        using (var ui = new Ui("OK"))
        using (Start())
        {
            Assert.Single(ui.Shown);
            Assert.Equal("secret", Config.KEY_USER);
        }
    }

    [Fact]
    public void ABlankKeyStoresNothing()
    {
        NewInstall();
        // A key of only spaces is not stored at all.
        using (var ui = new Ui(Type("  ", "登録"), "OK"))
        using (Start())
        {
            Assert.False(IniUtil.TryGetValue("config", "key", Config.INI_FILE, out _));
        }
    }

    [Fact]
    public void TheRightPasswordOpensTheWindow()
    {
        NewInstall();
        // With saveUserPass "True" the password dialog is shown first; the right password opens
        // the window, and one more message follows.
        WriteIni("k1", "True", "pw");
        using (var ui = new Ui(Type("pw", "OK"), "OK"))
        using (var main = Start())
        {
            Assert.Equal("パスワード認証", ui.Shown[0]);
            Assert.Equal(2, ui.Shown.Count);
            Assert.True(main.Visible);
        }
    }

    /// <summary>A start in a process of its own (the test assembly's Main), since these paths end the program.</summary>
    [Theory]
    [InlineData("wrong", "パスワードが違います。終了します。")]
    [InlineData("cancel", "パスワードが入力されていません。終了します。")]
    [InlineData("unreadable", "暗号キーまたはパスワードの読み込みに失敗しました。終了します。")]
    public void AWrongPasswordOrCancelEndsTheProgram(string answer, string message)
    {
        // These starts end the process, so they run as a child and are judged by its exit code 255
        // and its printed output.
        string dir = NewInstall();
        WriteIni("k1", "True", "pw");
        // A stored key that no longer decrypts leaves the password unchecked.
        if (answer == "unreadable") IniUtil.SetIniValue("config", "key", "AAAA", Config.INI_FILE);
        // The child gets the answer and the install folder as arguments, with the paths quoted.
        var info = new ProcessStartInfo("mono", $"\"{typeof(PririNixTests).Assembly.Location}\" {answer} \"{dir}\"")
        { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process child = Process.Start(info))
        {
            // All output is read before WaitForExit, so the child cannot block on a full pipe.
            string output = child.StandardOutput.ReadToEnd();
            child.WaitForExit();
            Assert.Equal(255, child.ExitCode);
            Assert.Contains(message, output);
        }
    }

    /// <summary>
    /// Runs only in the child: args[0] is the answer and args[1] the install folder, and it sets
    /// the same paths NewInstall would.
    /// </summary>
    public static int Main(string[] args)
    {
        Config.INI_FILE = args[1] + @"\_Conf\pririNix.ini";
        Config.MODULE_PATH = Path.Combine(args[1], "module");
        // Prints the dialog's message and closes it with "Yes" when there is such a button,
        // otherwise with "OK".
        Action<Form> print = f => { Console.WriteLine(Ui.Message(f)); Ui.Click(f, Ui.All<Button>(f).Any(b => b.Text == "Yes") ? "Yes" : "OK"); };
        // The first dialog gets the chosen answer: "bad" then OK for a wrong password, an empty
        // box then Cancel; "unreadable" shows no prompt, so its first dialog is printed too.
        using (var ui = new Ui(args[0] == "wrong" ? Type("bad", "OK") : args[0] == "cancel" ? Type("", "Cancel") : print, print))
        using (Start())
        {
            // Returning 0 would fail the parent's check, which expects the start itself to end the
            // process with 255.
            return 0;
        }
    }

    [Fact]
    public void TheWindowHasATabPerModuleInOrderThenAboutAndConfig()
    {
        NewInstall();
        Directory.CreateDirectory(Config.MODULE_PATH);
        // Both module assemblies are copied into the module folder, so the program finds them
        // there.
        foreach (Type module in new[] { typeof(pririNix.nortevikServerState.cnortevikServerState), typeof(pririNix.nortevikWindow.cnortevikWindow) })
        {
            File.Copy(module.Assembly.Location, Path.Combine(Config.MODULE_PATH, Path.GetFileName(module.Assembly.Location)));
        }
        // With saveUserPass "False" no password is asked, and the test expects no dialog at all.
        WriteIni("k1", "False", "");
        using (var ui = new Ui())
        using (var main = Start())
        {
            Assert.Empty(ui.Shown);
            TabControl tabs = Ui.Field<TabControl>(main, "tabControl1");
            // Tabs follow TabIndex: the window module at 1, the server module at 6, then About at
            // 998 and Config at 999.
            Assert.Equal(new[] { "ウィンドウ", "Server", "About", "Config" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
            Assert.Equal(new[] { 1, 6, 998, 999 }, main.moduleList.Select(m => m.Info.TabIndex));
            Assert.Equal(new[] { Color.LightSteelBlue, Color.Lime, Color.LightPink, Color.LightGray }, tabs.TabPages.Cast<TabPage>().Select(t => t.BackColor));
            Assert.EndsWith(" 【管理者】", main.Text);

            // The close-ad timer runs every 500 ms because NewInstall set CLOSE_AD to true.
            Timer adCloser = Ui.Field<Timer>(main, "timer1");
            Assert.True(adCloser.Enabled);
            Assert.Equal(500, adCloser.Interval);
        }
    }

    [Fact]
    public void AModuleWithoutItsClassIsListedAsFailed()
    {
        NewInstall();
        Directory.CreateDirectory(Config.MODULE_PATH);
        // A small assembly compiled at run time into the module folder, holding only an empty
        // class cbroken.
        var options = new CompilerParameters { OutputAssembly = Path.Combine(Config.MODULE_PATH, "broken.dll") };
        CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(options, "namespace pririNix.broken { public class cbroken { } }");
        WriteIni("k1", "False", "");
        using (var ui = new Ui("OK"))
        using (var main = Start())
        {
            // The failed file's name without .dll sits between the fixed message text and a fixed
            // suffix.
            Assert.Equal("次のモジュールはロードに失敗しました。brokenHe said that I was crazy, but look at me now!!", ui.Shown.Single());
            // Only the two built-in modules, About and Config, stay in the list.
            Assert.Equal(2, main.moduleList.Count);
        }

        // A file that is no .NET assembly is listed too, and the other tabs still open.
        File.Delete(options.OutputAssembly);
        File.WriteAllText(Path.Combine(Config.MODULE_PATH, "junk.dll"), "junk");
        using (var ui = new Ui("OK"))
        using (var main = Start())
        {
            Assert.Equal("次のモジュールはロードに失敗しました。junkHe said that I was crazy, but look at me now!!", ui.Shown.Single());
            Assert.Equal(new[] { "About", "Config" }, Ui.Field<TabControl>(main, "tabControl1").TabPages.Cast<TabPage>().Select(t => t.Text));
        }
    }

    [Fact]
    public void ConfigTabChecksAndWritesTheSettingsAndShowsThemAfterARestart()
    {
        NewInstall();
        WriteIni("k1", "False", "");
        // KEY_USER is set while the form is created, then cleared before the first click to get
        // the not-logged-in message.
        Config.KEY_USER = "k1";
        var config = (FormConfig)new nortevikConfig().ModuleForm;
        config.Show();
        using (var ui = new Ui("OK", "OK", "OK"))
        {
            Config.KEY_USER = "";
            Ui.Click(config, "更新设置");
            Config.KEY_USER = "k1";
            // This button makes the confirm box visible, so two passwords can be compared.
            Ui.Click(config, "修改");
            Assert.True(Ui.Field<TextBox>(config, "tbConfirmK").Visible);
            Ui.Field<TextBox>(config, "tbUserK").Text = "pw";
            // A confirm that differs from the password gives the second message and writes
            // nothing.
            Ui.Field<TextBox>(config, "tbConfirmK").Text = "pX";
            Ui.Click(config, "更新设置");
            Ui.Field<TextBox>(config, "tbConfirmK").Text = "pw";
            Ui.Field<CheckBox>(config, "cbCloseAD").Checked = false;
            // Unchecking the box already sets CLOSE_AD to false, before any update click.
            Assert.False(Config.CLOSE_AD);
            Ui.Click(config, "更新设置");
            Assert.Equal(new[] { "你没有登陆过，请先登陆小蓝发的任意一个盖世工具。", "两次输入的控制密码不一致，请重新输入。", "设置已更新。" }, ui.Shown);
        }
        Assert.Equal("False", IniUtil.GetIniValue("config", "closeAd", Config.INI_FILE));

        // Set back to true, so the restart must take false from the INI for the last check to
        // pass.
        Config.CLOSE_AD = true;
        using (var ui = new Ui("OK"))
        using (var main = Start())
        {
            // With no modules, index 1 is the Config tab.
            Ui.Field<TabControl>(main, "tabControl1").SelectedIndex = 1;
            var shown = (FormConfig)main.moduleList.OfType<nortevikConfig>().Single().ModuleForm;
            Assert.Equal("pw", Ui.Field<TextBox>(shown, "tbUserK").Text);
            // Unchecked because WriteIni stored "False" for saveUserPass.
            Assert.False(Ui.Field<CheckBox>(shown, "cbSavePass").Checked);
            Assert.False(Ui.Field<CheckBox>(shown, "cbCloseAD").Checked);
            Assert.False(Config.CLOSE_AD);
        }
    }

    [Fact]
    public void AboutTabShowsTheVersion()
    {
        Form about = new nortevikAbout().ModuleForm;
        about.Show();
        Assert.Contains(Ui.All<Label>(about), l => l.Text.Contains(Config.MAIN_VER));
    }

    [Fact]
    public void AesRoundTripsOnlyWithTheSameKey()
    {
        string cipher = AesUtil.AESEncrypt256("パスワード pw", "key-12");
        Assert.Equal("パスワード pw", AesUtil.AESDecrypt256(cipher, "key-12"));
        // The same text under a different key gives a different cipher text.
        Assert.NotEqual(cipher, AesUtil.AESEncrypt256("パスワード pw", "key-13"));
        // ThrowsAny also accepts subclasses of CryptographicException.
        Assert.ThrowsAny<CryptographicException>(() => AesUtil.AESDecrypt256(cipher, "key-13"));
    }

    [Fact]
    public void IniValuesAreMatchedWithoutCaseAndCutToTheBuffer()
    {
        string ini = NewInstall() + @"\x.ini";
        Directory.CreateDirectory(Path.GetDirectoryName(ini));
        // A missing file gives an empty string rather than an error.
        Assert.Equal("", IniUtil.GetIniValue("s", "k", ini));
        IniUtil.SetIniValue("Sect", "Key", new string('v', 300), ini);
        IniUtil.SetIniValue("Sect", "Blank", " ", ini);
        // A 300-character value comes back cut to 254 characters.
        Assert.Equal(new string('v', 254), IniUtil.GetIniValue("SECT", "key", ini));
        // A value of a single space counts as absent for TryGetValue.
        Assert.False(IniUtil.TryGetValue("sect", "blank", ini, out _));
        // Names that differ only in case write over the same entry, as the read that follows
        // shows.
        IniUtil.SetIniValue("sect", "KEY", "new", ini);
        Assert.True(IniUtil.TryGetValue("Sect", "Key", ini, out string value));
        Assert.Equal("new", value);
    }

    [Fact]
    public void GetInstanceSearchesEveryLoadedAssembly()
    {
        // Types are found in both the program's assembly and the test assembly, and an unknown
        // name gives null.
        Assert.IsType<nortevikAbout>(nortevikCommon.GetInstance("pririNix.nortevikAbout"));
        Assert.IsType<PririNixTests>(nortevikCommon.GetInstance("PririNixTests"));
        Assert.Null(nortevikCommon.GetInstance("pririNix.Missing"));
    }
}
