using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using pririNix;
using Xunit;

public class PririNixTests
{
    [Fact]
    public void FirstStartAsksForTheKeyAndTheNextStartReadsIt()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Config.INI_FILE = dir + @"\_Conf\pririNix.ini";
        Config.MODULE_PATH = Path.Combine(dir, "module");
        Config.KEY_USER = "";
        using (var ui = new Ui((Action<Form>)(f => { Ui.All<TextBox>(f).First().Text = "secret"; Ui.Click(f, "登録"); }), "OK"))
        using (var main = new FormMain())
        {
            main.Show();
            Assert.Equal("secret", Config.KEY_USER);
            Assert.Equal(2, ui.Shown.Count);
        }
    }
}
