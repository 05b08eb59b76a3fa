namespace pririNix
{
    /// <summary>
    /// The Config tab, last of all.
    /// </summary>
    public class nortevikConfig : nortevikCommon
    {
        public nortevikConfig()
        {
            Info.SetData("Config", Config.MAIN_VER, "Config", "設定", 999);
            Info.Category = ModuleCategory.Contents;
            Info.DockFill = true;
            ModuleForm = new FormConfig();
        }
    }
}
