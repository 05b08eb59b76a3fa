namespace nortevikBackup
{
    /// <summary>
    /// The strings of this module, which its code keeps hidden from a reader. Each value here is a
    /// placeholder, the member's own name, except the few that a file or data format needs to work:
    /// the backup file pattern and paths, the slot number and date formats, the code page 932
    /// encoding name, the image file patterns and the folders saved into the zip, which have the
    /// plainest working values.
    /// </summary>
    internal static class B
    {
        public const string hボタンck = "hボタンck";
        public const string hLBK = "hLBK";
        public const string hBK_Fizu = "hBK_Fizu";
        public const string hZu_Number = "hZu_Number";
        public const string h_I_O_VisIBle = "h_I_O_VisIBle";
        public const string hテストシーンきくき = "hテストシーンきくき";
        public const string hhyphen = "hhyphen";
        public const string hJお名前の登録はしていません = "hJお名前の登録はしていません";
        public const string hフォルダの = "hフォルダの";
        public const string hno = "hno";
        public const string hん注文番号の自動生成に失敗しました = "hん注文番号の自動生成に失敗しました";
        public const string hした___プレイ中 = "hした___プレイ中";
        public const string hnotPath = "hnotPath";
        public const string hエラー有り = "hエラー有り";
        public const string hNO___T_E_5 = "hNO___T_E_5";
        public const string hしの = "hしの";
        public const string hし8月28日 = "hし8月28日";
        public const string hNO___T_E_6 = "hNO___T_E_6";
        public const string hしたんだ = "hしたんだ";
        public const string hゲ39分くらい32 = "hゲ39分くらい32";
        public const string htableLayoutPanel1 = "htableLayoutPanel1";
        public const string hberg1 = "hberg1";
        public const string htxt = "htxt";
        public const string hgroupBoxIndex = "hgroupBoxIndex";
        public const string hフラン = "hフラン";
        public const string hdgv_index = "hdgv_index";
        public const string hgroupBoxAct = "hgroupBoxAct";
        public const string hフラン2 = "hフラン2";
        public const string hberg = "hberg";
        public const string h_A7 = "h_A7";
        public const string hberg2 = "hberg2";
        public const string h_5E = "h_5E";
        public const string hlabel1 = "hlabel1";
        public const string hン4分の1な = "hン4分の1な";
        public const string htxt_Comment = "htxt_Comment";
        public const string hFormModule = "hFormModule";

        // ファイル・データ形式に要る値
        // The folders below become the first part of zip entry names, which DotNetZip writes in IBM437,
        // so they are ASCII to come back under the same names on restore.
        public const string hレンダー設定 = "folder1";
        public const string hエコー未満7分から = "folder2";
        public const string hミクマス_が_1 = "images";
        public const string hS = "*{0}.zip";
        public const string h932 = "shift_jis";
        public const string hペ4 = "{0}\\{1}";
        public const string hojpg = "*.jpg";
        public const string hkin = "*.jpeg";
        public const string hPng = "*.png";
        public const string hテクスチャ = "*.bmp";
        public const string hs_5 = "{0}\\{1}\\{2}";
        public const string hyyyyMdHms = "yyyy/MM/dd HH:mm:ss";
        public const string hペ3 = "{0}\\{1}{2}.zip";
        public const string hxxx = "000";
    }
}
