/*
 * Exercises the Backup tab's save, list, delete and restore. Each test gets a fresh main folder
 * through Config.MAIN_PATH. The real game user folder, if one exists, is moved aside for the test
 * and moved back in Dispose. Tests fill the game folder with GameFiles, open the module's form and
 * call its private click handlers through Ui.Call. A Ui carries the answers for the dialogs a
 * click raises and records the messages shown. Folder names, formats and the zip password are read
 * from the module's own B strings and K fields by reflection, so the expectations follow whatever
 * values the module holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ionic.Zip;
using pririNix;
using Xunit;

/// <summary>
/// The Backup tab. Mono reads the documents folder (HOME) once at start, so the game's user folder is
/// the real one under it: an existing one is moved aside for the test and put back after.
/// </summary>
public class NortevikBackupTests : IDisposable
{
    static readonly Type FormType = typeof(nortevikBackup.FormModule);
    /// <summary>
    /// B reads a public static string field of the type nortevikBackup.B in the module's assembly,
    /// while K reads a non-public static string field of FormModule itself; a missing field makes
    /// either one fail with an exception rather than return null.
    /// </summary>
    static string B(string name) => (string)FormType.Assembly.GetType("nortevikBackup.B").GetField(name).GetValue(null);
    static string K(string name) => (string)FormType.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own main folder under the
    /// temp path.
    /// </summary>
    readonly string main = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    readonly string game = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), B("hno"));
    /// <summary>
    /// Holds the aside name of a game folder that existed before the test, or null when there was
    /// none; Dispose uses null to know there is nothing to move back.
    /// </summary>
    readonly string kept;

    public NortevikBackupTests()
    {
        Directory.CreateDirectory(main);
        // Set before any form opens, so the module writes its backups under this test's main
        // folder.
        Config.MAIN_PATH = main;
        if (Directory.Exists(game))
        {
            // The Guid suffix keeps the aside name from meeting any folder already there.
            kept = game + "." + Guid.NewGuid();
            Directory.Move(game, kept);
        }
    }

    public void Dispose()
    {
        // The test's own game folder must go first, because Directory.Move throws when the
        // destination already exists.
        if (Directory.Exists(game)) Directory.Delete(game, true);
        if (kept != null) Directory.Move(kept, game);
        Directory.Delete(main, true);
    }

    string Backups => Path.Combine(main, B("hボタンck"));
    /// <summary>
    /// Builds the path expected for slot i by formatting B("hペ3") with the backups folder, the
    /// index formatted by B("hxxx") and K("BK_CODE").
    /// </summary>
    string Slot(int i) => string.Format(B("hペ3"), Backups, i.ToString(B("hxxx")), K("BK_CODE"));

    static Form Open()
    {
        var m = new pririNix.nortevikBackup.cnortevikBackup();
        // Show raises the form's Load, so the grid is filled before the test reads it.
        m.ModuleForm.Show();
        return m.ModuleForm;
    }

    static DataGridView Grid(Form f) => Ui.Field<DataGridView>(f, "dgv_index");

    void Put(string relative, string text)
    {
        string path = Path.Combine(game, relative);
        // Parent folders are created first, so names with a subfolder work on an empty game
        // folder.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    /// <summary>
    /// Writes six files: two at the top of the game folder, one each in two subfolders, and an
    /// image plus a text file in a third; the save test expects the text file to be left out of the
    /// zip.
    /// </summary>
    void GameFiles()
    {
        Put(Config.FILE_SCRIPT, "script");
        Put(Config.FILE_DEFAULT, "default");
        Put(Path.Combine(B("hレンダー設定"), "a.dat"), "a");
        Put(Path.Combine(B("hエコー未満7分から"), "b.dat"), "b");
        Put(Path.Combine(B("hミクマス_が_1"), "c.png"), "c");
        Put(Path.Combine(B("hミクマス_が_1"), "d.txt"), "d");
    }

    static Ui Save(Form f, string comment, params object[] answers)
    {
        // The comment is set before the click because the save handler reads it from the text box.
        Ui.Field<TextBox>(f, "txt_Comment").Text = comment;
        var ui = new Ui(answers);
        // The click runs inside the using, so the given answers apply only to dialogs it raises;
        // the Ui is returned so callers can read its Shown list.
        using (ui) Ui.Call(f, "save_database_Click");
        return ui;
    }

    [Fact]
    public void SaveWritesAPasswordZipOfTheGameFiles()
    {
        GameFiles();
        using (var f = Open())
        {
            // A save with a comment shows exactly one message.
            Assert.Equal(new[] { B("hした___プレイ中") }, Save(f, "first").Shown);
        }
        // The first save on an empty backups folder takes slot 0.
        Assert.True(File.Exists(Slot(0)));
        using (var zip = ZipFile.Read(Slot(0)))
        {
            // named relative to the game's user folder; of the image folder, only the image
            var names = new[] { Config.FILE_SCRIPT, Config.FILE_DEFAULT, B("hレンダー設定") + "/a.dat",
                B("hエコー未満7分から") + "/b.dat", B("hミクマス_が_1") + "/c.png" };
            // Both sides are sorted because the order of the entries in the zip is not part of
            // what is checked.
            Assert.Equal(names.OrderBy(n => n), zip.EntryFileNames.OrderBy(n => n));
            var entry = zip[Config.FILE_SCRIPT];
            // Extracting without a password throws, which shows the entries are encrypted;
            // ExtractWithPassword with K("BK_PASS") then returns the original text.
            Assert.Throws<BadPasswordException>(() => entry.Extract(new MemoryStream()));
            var data = new MemoryStream();
            entry.ExtractWithPassword(data, K("BK_PASS"));
            Assert.Equal("script", System.Text.Encoding.UTF8.GetString(data.ToArray()));
        }
    }

    [Fact]
    public void SaveAsksOnAnEmptyCommentAndSavesNothingWhenThereIsNothing()
    {
        using (var f = Open())
        {
            GameFiles();
            // A comment of only a space counts as empty: the module asks, and "No" saves nothing,
            // so the backups folder is not even created.
            Assert.Equal(new[] { B("hJお名前の登録はしていません") }, Save(f, " ", "No").Shown);
            Assert.False(Directory.Exists(Backups));

            // With the game folder gone, an empty comment answered "Yes" leads to a second
            // message, B("hnotPath"), and still no backup.
            Directory.Delete(game, true);
            Assert.Equal(new[] { B("hJお名前の登録はしていません"), B("hnotPath") }, Save(f, "", "Yes", "OK").Shown);
            Assert.False(Directory.Exists(Backups));
        }
    }

    [Fact]
    public void ListShowsEachBackupWithCommentAndDateOrThePlaceholderRow()
    {
        GameFiles();
        using (var f = Open())
        {
            // With no backups the grid holds one row, and column 3 of that row holds a placeholder
            // text.
            Assert.Equal(1, Grid(f).Rows.Count);
            Assert.Equal(B("hテストシーンきくき"), Grid(f)[3, 0].Value);

            // Taken a second early, so the date parsed back from the grid still falls in range if
            // it holds less precision than DateTime.Now.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Save(f, "  my comment ");
            var row = Grid(f).Rows[0];
            Assert.Equal("1", row.Cells[0].Value);
            Assert.Equal(Path.GetFileName(Directory.GetFiles(Backups).Single()), row.Cells[1].Value);
            DateTime made = DateTime.ParseExact((string)row.Cells[2].Value, B("hyyyyMdHms"), null);
            Assert.InRange(made, before, DateTime.Now);
            // The comment is shown with spaces trimmed from both ends.
            Assert.Equal("my comment", row.Cells[3].Value);
        }
    }

    [Fact]
    public void DeleteRemovesTheSelectedBackupAndItsSlotIsTakenNext()
    {
        GameFiles();
        using (var f = Open())
        {
            // Three saves fill slots 0, 1 and 2.
            Save(f, "0");
            Save(f, "1");
            Save(f, "2");
            Assert.True(File.Exists(Slot(2)));

            // With no row selected, delete shows one message and removes nothing, so all three
            // files remain.
            Grid(f).ClearSelection();
            using (var ui = new Ui("OK"))
            {
                Ui.Call(f, "delete_Click");
                Assert.Equal(new[] { B("hNO___T_E_5") }, ui.Shown);
            }
            Assert.Equal(3, Directory.GetFiles(Backups).Length);

            Grid(f).ClearSelection();
            // The row is picked by its comment rather than its index, because these checks do not
            // depend on the grid's row order.
            Grid(f).Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[3].Value == "0").Selected = true;
            using (var ui = new Ui("OK"))
            {
                Ui.Call(f, "delete_Click");
                Assert.Equal(new[] { B("hしの") }, ui.Shown);
            }
            Assert.False(File.Exists(Slot(0)));
            Assert.Equal(new[] { "1", "2" }, Grid(f).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[3].Value).OrderBy(v => v));

            // The next save takes slot 0, the lowest free one, rather than slot 3.
            Save(f, "3");
            Assert.True(File.Exists(Slot(0)));
            Assert.False(File.Exists(Slot(3)));
        }
    }

    [Fact]
    public void RestoreWritesTheSelectedBackupBackOverTheGameFiles()
    {
        GameFiles();
        using (var f = Open())
        {
            Save(f, "saved");
            // After the save, the script is changed, the default file deleted and a.dat changed,
            // so the restore has something to undo in each way.
            File.WriteAllText(Path.Combine(game, Config.FILE_SCRIPT), "changed");
            File.Delete(Path.Combine(game, Config.FILE_DEFAULT));
            Put(Path.Combine(B("hレンダー設定"), "a.dat"), "changed");

            // Restore with no selection shows its message and leaves the changed files as they
            // are.
            Grid(f).ClearSelection();
            using (var ui = new Ui("OK"))
            {
                Ui.Call(f, "open_Click");
                Assert.Equal(new[] { B("hNO___T_E_6") }, ui.Shown);
            }
            Assert.Equal("changed", File.ReadAllText(Path.Combine(game, Config.FILE_SCRIPT)));

            // Only one backup exists, so row 0 is that backup.
            Grid(f).Rows[0].Selected = true;
            using (var ui = new Ui("OK"))
            {
                Ui.Call(f, "open_Click");
                Assert.Equal(new[] { B("hしたんだ") }, ui.Shown);
            }
            Assert.Equal("script", File.ReadAllText(Path.Combine(game, Config.FILE_SCRIPT)));
            Assert.Equal("default", File.ReadAllText(Path.Combine(game, Config.FILE_DEFAULT)));
            Assert.Equal("a", File.ReadAllText(Path.Combine(game, B("hレンダー設定"), "a.dat")));
            // Six files: the five from the zip plus d.txt, which was never saved; restore writes
            // the saved files back but leaves other files in place.
            Assert.Equal(6, Directory.GetFiles(game, "*", SearchOption.AllDirectories).Length);
        }
    }
}
