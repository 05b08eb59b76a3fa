namespace pririNix.nortevikWindow
{
    /// <summary>
    /// The module the main program creates from nortevikWindow.dll: lists the TargetProcess
    /// windows, renames and places one.
    /// </summary>
    public class cnortevikWindow : nortevikCommon
    {
        public cnortevikWindow()
        {
            Info.SetData("nortevikWindow", "1.0.0.0", "ウィンドウ", "TargetProcessのウィンドウ名・配置設定", 1);
            Info.Category = ModuleCategory.Util;
            Info.DockFill = true;
            ModuleForm = new global::nortevikWindow.FormModule("nortevikWindow");
        }
    }
}
