/*
 * Exercises the server-state module against a servers stub whose answers are steered by clock
 * files written into Servers. The constructor points the registry's ExecutablePath at a temp game
 * folder holding version.dat and installs a new MabiEnvironment. Dispose waits for the last form's
 * worker, puts back the registry value and Config.MABI_CONFIG, and removes the clock files. Open
 * keeps the form's BackgroundWorker in the static worker field, so tests and Dispose can wait on
 * the request that the form's Load starts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;
using pririNix;
using Xunit;

/// <summary>
/// Module nortevikServerState against the servers stand-in (stubs/servers/start.sh, started by the
/// test command) and a game folder of its own, recorded in the registry as the game's installer does.
/// </summary>
public class NortevikServerStateTests : IDisposable
{
    /// <summary>
    /// The stub's folder; the clock-offset and clock-delay files written here hold a number of
    /// seconds as text.
    /// </summary>
    const string Servers = "/var/tmp/pririNix-servers";
    const string GameKey = @"Software\Nexon\Mabinogi";
    readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    /// <summary>
    /// The registry value from before the test, or null when there was none, in which case Dispose
    /// deletes the value instead of restoring it.
    /// </summary>
    readonly object savedPath;
    /// <summary>
    /// Captured when the instance is created, before the constructor replaces it.
    /// </summary>
    readonly MabiEnvironment savedConfig = Config.MABI_CONFIG;

    public NortevikServerStateTests()
    {
        Directory.CreateDirectory(dir);
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GameKey))
        {
            savedPath = key.GetValue("ExecutablePath");
            key.SetValue("ExecutablePath", dir);
        }
        // Four bytes holding 1234 from BitConverter; the versions test expects the client label to
        // show 1234.
        File.WriteAllBytes(Path.Combine(dir, "version.dat"), BitConverter.GetBytes(1234));
        // Built after the registry value is set, so it sees the temp folder as the game folder,
        // which VersionAndFolderReads checks.
        Config.MABI_CONFIG = new MabiEnvironment("LUB");
    }

    public void Dispose()
    {
        // A request left running would meet the next test's clock files; under Mono one that times out holds a connection for good.
        Assert.True(worker == null || Ui.WaitFor(() => !worker.IsBusy));
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GameKey))
        {
            if (savedPath == null) key.DeleteValue("ExecutablePath", false); else key.SetValue("ExecutablePath", savedPath);
        }
        Config.MABI_CONFIG = savedConfig;
        // File.Delete does nothing for a missing file, so a test that never wrote a clock file is
        // fine.
        File.Delete(Path.Combine(Servers, "clock-offset"));
        File.Delete(Path.Combine(Servers, "clock-delay"));
        Directory.Delete(dir, true);
    }

    /// <summary>The worker of the form last opened, whose Load starts a request.</summary>
    static System.ComponentModel.BackgroundWorker worker;

    static Form Open()
    {
        var m = new pririNix.nortevikServerState.cnortevikServerState();
        // The module must place itself in the Execute category.
        Assert.Equal(nortevikCommon.ModuleCategory.Execute, m.Info.Category);
        // Taken before Show, because Show raises Load, which starts the first request.
        worker = Ui.Field<System.ComponentModel.BackgroundWorker>(m.ModuleForm, "backgroundWorker1");
        m.ModuleForm.Show();
        return m.ModuleForm;
    }

    static void Clock(string name, string seconds) => File.WriteAllText(Path.Combine(Servers, name), seconds);

    [Fact]
    public void ServerTimeIsThePcTimePlusTheServersOffsetAndConnectAsksAgain()
    {
        // Written before the form opens, so the first request already sees the offset.
        Clock("clock-offset", "3600");
        using (Form f = Open())
        {
            Label server = Ui.Field<Label>(f, "time_server_clock");
            // The label turns black once an answer has come back, and the time then has
            // milliseconds.
            Assert.True(Ui.WaitFor(() => server.ForeColor == Color.Black));
            Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d\d$", server.Text);
            Button run = Ui.Field<Button>(f, "btn_run");
            // A negative offset is included, so the difference is checked going back as well as
            // forward.
            foreach (int offset in new[] { 3600, -7200, 90 })
            {
                // The button's text follows the request at the next tick.
                Assert.True(Ui.WaitFor(() => run.Text == "Connect" && !worker.IsBusy));
                Clock("clock-offset", offset.ToString());
                Ui.Call(f, "btn_run_Click");
                // The Date header has whole seconds, so the offset comes back up to a second short.
                Assert.True(Ui.WaitFor(() => Math.Abs(Ui.Field<TimeSpan>(f, "_diff").TotalSeconds - offset + 0.5) < 1), offset.ToString());
            }
        }
    }

    [Fact]
    public void NoAnswerShowsNyiAndConnectAsksAgain()
    {
        // A three-second delay is longer than the request waits, so the first request gets no
        // answer.
        Clock("clock-delay", "3");
        using (Form f = Open())
        {
            Label server = Ui.Field<Label>(f, "time_server_clock");
            Button run = Ui.Field<Button>(f, "btn_run");
            Assert.True(Ui.WaitFor(() => run.Text == "Disconnect"));
            // The request gives up after 2000 ms.
            Assert.True(Ui.WaitFor(() => run.Text == "Connect"));
            // After giving up, the server time reads "NYI" in red.
            Assert.Equal("NYI", server.Text);
            Assert.Equal(Color.Red, server.ForeColor);

            // With the delay removed, the next Connect gets an answer and the label turns black
            // again.
            File.Delete(Path.Combine(Servers, "clock-delay"));
            Ui.Call(f, "btn_run_Click");
            Assert.True(Ui.WaitFor(() => server.ForeColor == Color.Black));
        }
    }

    [Fact]
    public void VersionsShowConfigAndGatherInfoAsksTheUpdatesServer()
    {
        // The file ends in a newline, yet the label is expected to show just 5678.
        File.WriteAllText(Path.Combine(Servers, "www/c/latest.h"), "5678\n");
        using (Form f = Open())
        {
            Label server = Ui.Field<Label>(f, "ver_server"), client = Ui.Field<Label>(f, "ver_client");
            // Until the update button is clicked the server version shows 0, while the client
            // version comes from version.dat.
            Assert.Equal("0", server.Text);
            Assert.Equal("1234", client.Text);
            // Checked right after the call, so the handler fetches the version before it returns.
            Ui.Call(f, "btn_update_Click");
            Assert.Equal("5678", server.Text);
            Assert.Equal("1234", client.Text);
        }
    }

    [Fact]
    public void VersionAndFolderReads()
    {
        // MabinogiDir is the folder from the registry with a trailing separator.
        Assert.Equal(dir + Path.DirectorySeparatorChar, Config.MABI_CONFIG.MabinogiDir);
        File.Delete(Path.Combine(dir, "version.dat"));
        // With version.dat gone and an address with no file behind it, both versions read as 0.
        var env = new MabiEnvironment("https://updates.example/c/missing.h");
        Assert.Equal(0, env.LocalVersion);
        Assert.Equal(0, env.Version);
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GameKey)) key.DeleteValue("ExecutablePath");
        // With the registry value removed, a new MabiEnvironment gives an empty folder.
        Assert.Equal("", new MabiEnvironment("LUB").MabinogiDir);
    }

    [Fact]
    public void ApplyWritesTheHeightIntoMabiClientConf()
    {
        string conf = Path.Combine(dir, "MabiClient.conf");
        using (Form f = Open())
        using (var ui = new Ui())
        {
            TextBox box = Ui.Field<TextBox>(f, "textBoxY");
            box.Text = "900";
            // The first click finds no MabiClient.conf and only shows its message; the file is
            // written after it.
            Ui.Call(f, "btn_resol_Click");
            File.WriteAllBytes(conf, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            Ui.Call(f, "btn_resol_Click");
            // The eight bytes are replaced by the height as four little-endian bytes: 900 is
            // 0x384, giving 84 03 00 00.
            Assert.Equal(new byte[] { 0x84, 0x03, 0, 0 }, File.ReadAllBytes(conf));
            box.Text = "";
            Ui.Call(f, "btn_resol_Click");
            Assert.Equal(new[] { "Mabinogi client not detected. Play at least once before applying.", "Resolution applied.", "Invalid resolution input." }, ui.Shown);

            // Each pair is a key and whether it is refused: digits and backspace pass, while
            // letters and '-' are marked handled.
            foreach (var c in new[] { ('7', false), ('\b', false), ('a', true), ('-', true) })
            {
                var e = new KeyPressEventArgs(c.Item1);
                f.GetType().GetMethod("textBoxY_KeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(f, new object[] { box, e });
                Assert.Equal(c.Item2, e.Handled);
            }
        }
    }

    [Fact]
    public void GameFolderOpensInExplorer()
    {
        string log = Path.Combine(Path.GetTempPath(), "explorer.log");
        File.Delete(log);
        // The stub explorer's folder goes first on PATH, and the test then waits for explorer.log
        // to hold the path the stub was given.
        Environment.SetEnvironmentVariable("PATH", Path.Combine(Repo(), "stubs", "explorer") + ":" + Environment.GetEnvironmentVariable("PATH"));
        using (Form f = Open())
        using (var ui = new Ui())
        {
            TextBox path = Ui.Field<TextBox>(f, "txtMabiPath");
            Assert.Equal(Config.MABI_CONFIG.MabinogiDir, path.Text);
            Ui.Call(f, "btnMabiPath_Click");
            // The stub runs as a separate process, so the log may appear only after the click
            // returns.
            Assert.True(Ui.WaitFor(() => File.Exists(log)));
            Assert.Equal(path.Text, File.ReadAllText(log).Trim());
            // A folder that does not exist gives "Path not found." as the only message.
            path.Text = Path.Combine(dir, "gone");
            Ui.Call(f, "btnMabiPath_Click");
            Assert.Equal(new[] { "Path not found." }, ui.Shown);
        }
    }

    /// <summary>
    /// CallerFilePath supplies this source file's path at compile time, and two GetDirectoryName
    /// calls climb from it to the folder above tests.
    /// </summary>
    static string Repo([CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));
}
