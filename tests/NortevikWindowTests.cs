/*
 * Exercises the window module's process list, row selection and saved window layout against real
 * processes named TargetProcess, copies of sleep made in a temp folder. Each test gets its own
 * settings folder through Config.INI_FILE and one running target, which Dispose kills before
 * removing the folder. Tests find a process's row by the id in column 2 and select it as a click
 * would. They then call the form's private handlers and read the results back through
 * Utils.LoadModuleIni or by opening a second form.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using pririNix;
using Xunit;

public class NortevikWindowTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    /// <summary>
    /// Killed in Dispose only while still running, since Process.Kill throws on a process that has
    /// exited.
    /// </summary>
    readonly Process target;

    /// <summary>A fresh settings folder and one running TargetProcess (a copy of sleep).</summary>
    public NortevikWindowTests()
    {
        Directory.CreateDirectory(Path.Combine(dir, "_Conf"));
        Config.INI_FILE = dir + @"\_Conf\pririNix.ini";
        // The copy gives the process the name TargetProcess, which the module lists; WaitForExit
        // makes sure the copy exists before the first start.
        Process.Start("/bin/cp", "/bin/sleep " + Path.Combine(dir, "TargetProcess")).WaitForExit();
        target = Start();
    }

    public void Dispose()
    {
        if (!target.HasExited) target.Kill();
        Directory.Delete(dir, true);
    }

    /// <summary>Starts a TargetProcess and returns once the process list, which the module reads, holds it.</summary>
    Process Start()
    {
        // Sleeps for 60 seconds, longer than any test needs; UseShellExecute is false so the file
        // is started directly.
        Process p = Process.Start(new ProcessStartInfo(Path.Combine(dir, "TargetProcess"), "60") { UseShellExecute = false });
        // Waits until the process can be found by name, because a form opened earlier would
        // otherwise miss it.
        Assert.True(Ui.WaitFor(() => Process.GetProcessesByName("TargetProcess").Any(q => q.Id == p.Id)));
        return p;
    }

    /// <summary>The module's form as the program creates and shows it.</summary>
    static Form Open()
    {
        var form = new pririNix.nortevikWindow.cnortevikWindow().ModuleForm;
        form.Show();
        return form;
    }

    static ListViewItem Row(Form form, Process p) =>
        Ui.Field<ListView>(form, "ListViewProcess").Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[2].Text == p.Id.ToString());

    static TextBox Box(Form form, string name) => Ui.Field<TextBox>(form, name);

    static RadioButton Radio(Form form, string name) => Ui.Field<RadioButton>(form, name);

    static string Saved(string key) => Utils.LoadModuleIni("nortevikWindow", "nortevikWindow", key);

    /// <summary>Selects the row of p, as a click on it does.</summary>
    static void Select(Form form, Process p)
    {
        Row(form, p).Selected = true;
        // DoEvents lets the selection handlers run before the test reads the form.
        Application.DoEvents();
    }

    [Fact]
    public void ReloadListsTheRunningTargetProcesses()
    {
        using (var form = Open())
        {
            Assert.NotNull(Row(form, target));
            var second = Start();
            try
            {
                // The list does not refresh by itself; only the reload handler adds the second
                // process.
                Assert.Null(Row(form, second));
                Ui.Call(form, "ButtonReLoadWindow_Click");
                var row = Row(form, second);
                var items = Ui.Field<ListView>(form, "ListViewProcess").Items;
                // Column 0 is the 1-based row number, column 3 the start time, and the four
                // columns after it read 0.
                Assert.Equal((row.Index + 1).ToString(), row.SubItems[0].Text);
                Assert.Equal(second.StartTime.ToString("yyyy/MM/dd HH:mm:ss"), row.SubItems[3].Text);
                Assert.Equal(new[] { "0", "0", "0", "0" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(4).Select(s => s.Text));
                // Rows are ordered by start time, so the later process comes after the target.
                Assert.True(row.Index > Row(form, target).Index, "rows follow the start time");
            }
            finally { second.Kill(); }
        }
    }

    [Fact]
    public void SelectingARowShowsItsIdAndAnEndedProcessGivesItsMessage()
    {
        var second = Start();
        using (var form = Open())
        using (var ui = new Ui("OK"))
        {
            Select(form, target);
            Assert.Equal(target.Id.ToString(), Box(form, "TxtProcessId").Text);

            // The process is killed and waited on, so its row remains while the process is gone.
            second.Kill();
            second.WaitForExit();
            Select(form, second);
            // Waited for, since the message can come after the selection returns; the id box keeps
            // the id selected before.
            Assert.True(Ui.WaitFor(() => ui.Shown.Count == 1));
            Assert.Equal("該当プロセスが見つかりません。", ui.Shown[0]);
            Assert.Equal(target.Id.ToString(), Box(form, "TxtProcessId").Text);
        }
    }

    [Fact]
    public void SetSavesTheSizeLayoutAndTheNextStartShowsIt()
    {
        using (var form = Open())
        using (var ui = new Ui())
        {
            Select(form, target);
            Radio(form, "RdoWINSIZE").Checked = true;
            Box(form, "TxtWinTitle").Text = "窓1";
            Box(form, "TxtTaniWidth").Text = "800";
            Box(form, "TxtTaniHeight").Text = "600";
            Box(form, "TxtTaniX").Text = "10";
            Box(form, "TxtTaniY").Text = "20";
            // A complete size layout shows no message, clears the selection and keeps the row
            // listed.
            Ui.Call(form, "ButtonSetWindow_Click");
            Assert.Empty(ui.Shown);
            Assert.Empty(Ui.Field<ListView>(form, "ListViewProcess").SelectedItems);
            Assert.NotNull(Row(form, target));
        }
        // The layout is stored as "WINSIZE", and a new form reads the radio button and all five
        // boxes back.
        Assert.Equal("WINSIZE", Saved("WindowType"));
        using (var form = Open())
        {
            Assert.True(Radio(form, "RdoWINSIZE").Checked);
            Assert.Equal(new[] { "窓1", "800", "600", "10", "20" },
                new[] { "TxtWinTitle", "TxtTaniWidth", "TxtTaniHeight", "TxtTaniX", "TxtTaniY" }.Select(n => Box(form, n).Text));
            // Number boxes stay editable for a size layout, unlike the full-screen case.
            Assert.False(Box(form, "TxtTaniX").ReadOnly);
        }
    }

    [Fact]
    public void AFullScreenLayoutIsSavedAndRestoredWithTheNumberBoxesReadOnly()
    {
        using (var form = Open())
        using (var ui = new Ui())
        {
            Select(form, target);
            Radio(form, "RdoFullScreen").Checked = true;
            // A full-screen layout needs no numbers, so Set succeeds with the boxes untouched.
            Ui.Call(form, "ButtonSetWindow_Click");
            Assert.Empty(ui.Shown);
        }
        Assert.Equal("FullScreen", Saved("WindowType"));
        using (var form = Open())
        {
            Assert.True(Radio(form, "RdoFullScreen").Checked);
            Assert.All(new[] { "TxtTaniWidth", "TxtTaniHeight", "TxtTaniX", "TxtTaniY" }, n => Assert.True(Box(form, n).ReadOnly));
        }
    }

    [Fact]
    public void SetWithoutRowLayoutOrNumberGivesItsMessageAndSavesNothing()
    {
        using (var form = Open())
        using (var ui = new Ui("OK", "OK", "OK"))
        {
            // Three calls each stop at a different check in turn: no row, then no layout, then a
            // number that does not parse.
            Ui.Call(form, "ButtonSetWindow_Click");
            Select(form, target);
            Ui.Call(form, "ButtonSetWindow_Click");
            Radio(form, "RdoWINSIZE").Checked = true;
            Box(form, "TxtTaniWidth").Text = "800";
            Ui.Call(form, "ButtonSetWindow_Click");
            Assert.Equal(3, ui.Shown.Count);
            Assert.Equal("該当プロセスが選択されていません。", ui.Shown[0]);
            Assert.StartsWith("ウィンドウ設定が未選択です。", ui.Shown[1]);
            // Only the width is filled, so an empty box fails int.Parse, and the message shown is
            // the runtime's own FormatException text.
            Assert.Equal(Record.Exception(() => int.Parse("")).Message, ui.Shown[2]);
        }
        // None of the failed calls writes the module's settings file.
        Assert.False(File.Exists(Path.Combine(dir, "_Conf", "nortevikWindow.ini")));
    }

    [Fact]
    public void NumberBoxesTakeDigitsAndBackspaceOnly()
    {
        using (var form = Open())
        {
            var keyPress = form.GetType().GetMethod("TextBoxTaniInput_KeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<char, bool> refused = c =>
            {
                var e = new KeyPressEventArgs(c);
                keyPress.Invoke(form, new object[] { Box(form, "TxtTaniX"), e });
                return e.Handled;
            };
            // '7' and backspace get through; '-', 'a' and space are marked handled and refused.
            Assert.Equal(new[] { false, false, true, true, true }, "7\b-a ".Select(refused));
        }
    }
}
