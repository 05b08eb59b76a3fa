namespace pririNix
{
    /// <summary>
    /// The About tab, after the modules.
    /// </summary>
    public class nortevikAbout : nortevikCommon
    {
        public nortevikAbout()
        {
            Info.SetData("About", Config.MAIN_VER, "About", "バージョン情報", 998);
            Info.Category = ModuleCategory.Event;
            Info.DockFill = true;
            ModuleForm = new FormAbout();
        }
    }
}
