/*
 * Drives module briveTia's form in process under xUnit. Each test creates the module, shows its
 * form, writes input PNGs to a temporary folder and calls the form's button handlers by name. A Ui
 * object is handed the answers to the dialogs those calls open, in order, and records what was
 * shown. Png assembles PNGs with chosen zTXt chunks by hand, and Link places pngquant under a
 * chosen file name.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

/// <summary>Module briveTia. Mono reads the documents folder ($HOME) once at start, so cards go to the real
/// TalesOfMabinogi/Cards under a name of the test's own and are deleted after.</summary>
public class BriveTiaTests : IDisposable
{
    static readonly string Cards = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "TalesOfMabinogi", "Cards");
    /// <summary>
    /// This is read before any test saves, so Dispose removes the TalesOfMabinogi folder only when
    /// the tests created it.
    /// </summary>
    static readonly bool hadCards = Directory.Exists(Path.GetDirectoryName(Cards));
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    /// <summary>
    /// Each test instance gets its own name, and saved cards end in it; that is how Saved finds
    /// this test's files and no others.
    /// </summary>
    readonly string name = "n" + Guid.NewGuid().ToString("N").Substring(0, 8);

    public void Dispose()
    {
        foreach (string file in Saved()) File.Delete(file);
        if (!hadCards && Directory.Exists(Cards) && !Directory.EnumerateFileSystemEntries(Cards).Any()) Directory.Delete(Path.GetDirectoryName(Cards), true);
        Directory.Delete(dir, true);
    }

    string[] Saved() => Directory.Exists(Cards) ? Directory.GetFiles(Cards, "*" + name + ".png") : new string[0];

    static Form Module()
    {
        var m = new pririNix.briveTia.cbriveTia();
        m.ModuleForm.Show();
        return m.ModuleForm;
    }

    static Action<Form> Pick(string path) => f =>
    {
        // The topmost ComboBox of exactly that type takes the path, then the Open button is
        // clicked.
        Ui.All<ComboBox>(f).Where(c => c.GetType() == typeof(ComboBox)).OrderBy(c => c.Top).First().Text = path;
        Ui.Click(f, "Open");
    };

    /// <summary>
    /// Rows 0-19 are opaque, after which alpha falls by one per row; Pixel(100, 10) is A 255, R
    /// 100, G 1000 % 256 = 232, B 30.
    /// </summary>
    static Color Pixel(int x, int y) => Color.FromArgb(y < 20 ? 255 : 255 - y, x % 256, x * y % 256, 3 * y % 256);

    /// <summary>A w×h PNG with zTXt chunks: keyword, text, ...</summary>
    string Png(string file, int w, int h, params string[] chunks)
    {
        var png = new MemoryStream();
        using (var b = new Bitmap(w, h))
        {
            for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) b.SetPixel(x, y, Pixel(x, y));
            b.Save(png, ImageFormat.Png);
        }
        var o = new MemoryStream();
        // The last 12 bytes are the empty IEND chunk (length, type and CRC), so dropping them lets
        // the zTXt chunks follow the image data before a new IEND.
        o.Write(png.ToArray(), 0, (int)png.Length - 12);
        for (int i = 0; i < chunks.Length; i += 2)
        {
            byte[] text = Encoding.ASCII.GetBytes(chunks[i + 1]);
            var z = new MemoryStream();
            // The zlib header 0x78 0x9C is deflate with a 32K window; 0x789C is a multiple of 31,
            // as the header check requires.
            z.Write(new byte[] { 0x78, 0x9C }, 0, 2);
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(text, 0, text.Length);
            uint a = 1, s = 0;
            foreach (byte c in text) { a = (a + c) % 65521; s = (s + a) % 65521; }
            z.Write(BE(s << 16 | a), 0, 4);
            // The chunk data is the keyword, a 0 separator, compression method 0, then the zlib
            // stream closed by the big-endian Adler-32 of the text.
            Chunk(o, "zTXt", Encoding.ASCII.GetBytes(chunks[i] + "\0\0").Concat(z.ToArray()).ToArray());
        }
        Chunk(o, "IEND", new byte[0]);
        string path = Path.Combine(dir, file);
        File.WriteAllBytes(path, o.ToArray());
        return path;
    }

    string NoPng()
    {
        File.WriteAllText(Path.Combine(dir, "x.png"), "no png");
        return Path.Combine(dir, "x.png");
    }

    static byte[] BE(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

    static void Chunk(Stream o, string type, byte[] data)
    {
        byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        uint crc = 0xFFFFFFFF;
        foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
        o.Write(BE((uint)data.Length), 0, 4);
        o.Write(td, 0, td.Length);
        o.Write(BE(~crc), 0, 4);
    }

    Form Loaded(string cardName)
    {
        Form f = Module();
        // The first Pick answers the image button with a 120×40 PNG, the second the card button
        // with a 4×4 PNG holding cardid 42 and the given name.
        using (new Ui(Pick(Png("img.png", 120, 40)), Pick(Png("card.png", 4, 4, "cardid", "42", "name", cardName))))
        {
            Ui.Call(f, "btnUploadPNG_Click");
            Ui.Call(f, "btnUploadCard_Click");
        }
        return f;
    }

    string Link(string file)
    {
        // Makes a symlink to the system pngquant, so the module sees the chosen file name while
        // the real program runs.
        Process.Start("ln", $"-s /usr/bin/pngquant {dir}/{file}").WaitForExit();
        return Path.Combine(dir, file);
    }

    [Fact]
    public void TheImageButtonShowsAPngUpTo256x96AndDropsALargerOne()
    {
        // The answers come in call order: a 256×96 image, one a pixel too wide, one a pixel too
        // tall, a non-PNG, then the first image again, with OK after each rejection.
        using (Form f = Module())
        using (var ui = new Ui(Pick(Png("a.png", 256, 96)), Pick(Png("b.png", 257, 96)), "OK", Pick(Png("c.png", 256, 97)), "OK", Pick(NoPng()), "OK", Pick(Path.Combine(dir, "a.png"))))
        {
            var box = Ui.Field<PictureBox>(f, "pbxCard");
            Ui.Call(f, "btnUploadPNG_Click");
            Assert.Equal(new Size(256, 96), box.Image.Size);
            Ui.Call(f, "btnUploadPNG_Click");
            Assert.Null(box.Image);
            Assert.Null(Ui.Field<object>(f, "bitmap"));
            Ui.Call(f, "btnUploadPNG_Click");
            Ui.Call(f, "btnUploadPNG_Click");
            Assert.Null(box.Image);
            // A PNG that another program holds open for writing still loads.
            using (new FileStream(Path.Combine(dir, "a.png"), FileMode.Open, FileAccess.ReadWrite, FileShare.Read)) Ui.Call(f, "btnUploadPNG_Click");
            Assert.Equal(new Size(256, 96), box.Image.Size);
            // Each file dialog is recorded as Open and each message as its Locale tag in digits:
            // 34 for both oversize images, 237 for the non-PNG.
            Assert.Equal(new[] { "Open", "Open", "34", "Open", "34", "Open", "237", "Open" }, ui.Shown);
        }
    }

    [Fact]
    public void TheCardButtonReadsCardidAndNameOrGivesItsMessage()
    {
        using (Form f = Module())
        using (var ui = new Ui(Pick(Png("card.png", 8, 8, "name", "Hero", "cardid", "1234")), Pick(Png("half.png", 8, 8, "cardid", "7")), "OK", Pick(NoPng())))
        {
            Ui.Call(f, "btnUploadCard_Click");
            Assert.Equal("1234", Ui.Field<TextBox>(f, "txtCardId").Text);
            Assert.Equal("Hero", Ui.Field<TextBox>(f, "txtName").Text);
            Ui.Call(f, "btnUploadCard_Click");
            Ui.Call(f, "btnUploadCard_Click");
            // A card with only cardid and a non-PNG both end in message 148, while the first card
            // shows that chunk order does not matter.
            Assert.Equal(new[] { "Open", "Open", "148", "Open", "148" }, ui.Shown);
        }
    }

    [Fact]
    public void GenerateSavesTheImageWithTheCardsChunksAndShowsItInExplorer()
    {
        string log = Path.Combine(Path.GetTempPath(), "explorer.log"), shown;
        using (Form f = Loaded("A/" + name))
        using (var ui = new Ui("OK"))
        {
            Ui.Field<CheckBox>(f, "chkOpenFolder").Checked = true;
            Ui.Call(f, "btnGenerate_Click");
            // The only message is "File saved to " plus the path, whose backslashes are turned
            // into slashes before it is compared with the file found.
            shown = ui.Shown.Single().Substring("File saved to ".Length);
        }
        string saved = Assert.Single(Saved());
        Assert.Equal(saved, shown.Replace('\\', '/'));
        // Ten digits and an underscore lead the name, and the slash in A/<name> comes out as an
        // underscore.
        Assert.Matches(@"^\d{10}_A_" + name + @"\.png$", Path.GetFileName(saved));
        // opaque: libgdiplus rounds the translucent pixels of a shown bitmap
        using (var image = new Bitmap(saved)) Assert.Equal(Pixel(100, 10), image.GetPixel(100, 10));
        // This polls until explorer.log in the temp folder holds /select, followed by the shown
        // path.
        Assert.True(Ui.WaitFor(() => File.Exists(log) && File.ReadLines(log).Contains("/select," + shown)));

        using (Form f = Module())
        using (var ui = new Ui(Pick(saved)))
        {
            Ui.Call(f, "btnUploadCard_Click");
            Assert.Equal("42", Ui.Field<TextBox>(f, "txtCardId").Text);
            // Reading the saved card back gives cardid 42 and the name with its slash kept; only
            // the file name changed it.
            Assert.Equal("A/" + name, Ui.Field<TextBox>(f, "txtName").Text);
            Assert.Equal(new[] { "Open" }, ui.Shown);
        }
    }

    [Fact]
    public void GenerateWithoutImageOrCardSavesNothing()
    {
        Func<int> count = () => Directory.Exists(Cards) ? Directory.GetFiles(Cards).Length : 0;
        int before = count();
        using (Form f = Module())
        using (var ui = new Ui("OK", Pick(Png("img.png", 10, 10)), "OK"))
        {
            Ui.Call(f, "btnGenerate_Click");
            Ui.Call(f, "btnUploadPNG_Click");
            Ui.Call(f, "btnGenerate_Click");
            // Generate gives 237 with nothing loaded and 304 with an image but no card, and the
            // count of files in Cards stays the same.
            Assert.Equal(new[] { "237", "Open", "304" }, ui.Shown);
        }
        Assert.Equal(before, count());
    }

    [Fact]
    public void ThirtyTwoBitWithoutPngquantSavesUnquantizedOnYesAndNothingOnNo()
    {
        using (Form f = Loaded(name))
        using (var ui = new Ui("No", "Yes", "OK"))
        {
            Ui.Field<CheckBox>(f, "chk32Bit").Checked = true;
            Ui.Call(f, "btnGenerate_Click");
            Assert.Empty(Saved());
            Ui.Call(f, "btnGenerate_Click");
            // With chk32Bit on and no pngquant chosen, Generate asks with message 365 both times;
            // No saves nothing, while Yes saves a file that stays 32-bit ARGB.
            Assert.Equal(new[] { "365", "365" }, ui.Shown.Take(2));
        }
        using (var image = new Bitmap(Assert.Single(Saved()))) Assert.Equal(PixelFormat.Format32bppArgb, image.PixelFormat);
    }

    [Fact]
    public void ThirtyTwoBitWithPngquantSavesPngquantsOutput()
    {
        string reference = Path.Combine(dir, "ref.png");
        using (Form f = Loaded(name))
        using (var ui = new Ui(Pick(Link("pngquant.exe")), "OK", "OK"))
        {
            Ui.Call(f, "btnUploadPngQuant_Click");
            Ui.Field<CheckBox>(f, "chk32Bit").Checked = true;
            Ui.Call(f, "btnGenerate_Click");
            // The reference is pngquant run on the same image with --speed 1 and --nofs.
            Process.Start("/usr/bin/pngquant", $"--speed 1 --nofs \"{Path.Combine(dir, "img.png")}\" --output \"{reference}\"").WaitForExit();
            // Once the picked file is gone pngquant fails, and Generate says so.
            File.Delete(Path.Combine(dir, "img.png"));
            Ui.Call(f, "btnGenerate_Click");
            // Entry 0 is the file dialog and entry 1 the first save's message, so the failure text
            // is the third entry.
            Assert.Contains("Could not find file", ui.Shown[2]);
        }
        using (var saved = new Bitmap(Assert.Single(Saved())))
        using (var quantized = new Bitmap(reference))
        {
            Assert.Equal(PixelFormat.Format8bppIndexed, saved.PixelFormat);
            // Every 7th column and 3rd row of the 120×40 image is sampled, and the 8-bit indexed
            // card must match the reference at each.
            for (int x = 0; x < 120; x += 7) for (int y = 0; y < 40; y += 3) Assert.Equal(quantized.GetPixel(x, y), saved.GetPixel(x, y));
        }
    }

    [Fact]
    public void ThePngquantButtonTakesOnlyAFileNamedPngquantExe()
    {
        using (Form f = Module())
        using (var ui = new Ui(Pick(Link("pngquant")), "OK", Pick(Link("pngquant.exe"))))
        {
            var status = Ui.Field<Label>(f, "lbl32BitStatus");
            Ui.Call(f, "btnUploadPngQuant_Click");
            Assert.Equal("Wrong pngquant package.", status.Text);
            Ui.Call(f, "btnUploadPngQuant_Click");
            Assert.Equal("Found pngquant.exe.", status.Text);
            // Only the wrongly named file raises a message, tag 856.
            Assert.Equal(new[] { "Open", "856", "Open" }, ui.Shown);
        }
    }
}
