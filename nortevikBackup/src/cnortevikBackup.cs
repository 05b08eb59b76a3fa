namespace pririNix.nortevikBackup
{
    /// <summary>
    /// The Backup tab: saves, lists, deletes and restores backups of the game's user folder.
    /// </summary>
    public class cnortevikBackup : nortevikCommon
    {
        public cnortevikBackup()
        {
            Info.SetData("nortevikBackup", Config.MAIN_VER, "Backup", "バックアップ", 3);
            Info.Category = ModuleCategory.Util;
            Info.DockFill = true;
            ModuleForm = new global::nortevikBackup.FormModule("nortevikBackup");
        }
    }
}
