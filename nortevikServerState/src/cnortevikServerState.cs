namespace pririNix.nortevikServerState
{
    /// <summary>
    /// The module the main program creates from nortevikServerState.dll: server time, versions,
    /// client height and game folder.
    /// </summary>
    public class cnortevikServerState : nortevikCommon
    {
        public cnortevikServerState()
        {
            Info.SetData("nortevikServerState", "1.0.0.0", "Server", "サーバー時刻・バージョン・クライアント設定", 6);
            Info.Category = ModuleCategory.Execute;
            Info.DockFill = true;
            ModuleForm = new global::nortevikServerState.FormModule("nortevikServerState");
        }
    }
}
