namespace pririNix.briveTia
{
	/// <summary>
	/// The module the main program creates from briveTia.dll: makes a card PNG from an image and a
	/// card's metadata.
	/// </summary>
	public class cbriveTia : nortevikCommon
	{
		public cbriveTia()
		{
			Info.SetData("briveTia", "1.0.0.0", "briveTia", "カード画像作成", 5);
			Info.Category = ModuleCategory.Contents;
			Info.DockFill = true;
			ModuleForm = new global::briveTia.FormModule("briveTia");
		}
	}
}
