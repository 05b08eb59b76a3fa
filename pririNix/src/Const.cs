namespace pririNix
{
    /// <summary>
    /// The INI names that FormMain reads, matching what FormConfig and FormSetKey write.
    /// </summary>
    public class Const
    {
        public const string PROC_NAME = "pririNix";
        public const string NORTEVIK_SECTION_NAME = "config";
        public const string NORTEVIK_KEY_NAME = "key";
        public const string NORTEVIK_SAVE_PW_NAME = "saveUserPass";
        public const string NORTEVIK_USER_PW_NAME = "user";
        public const string INI_VALUE_OK = "True";
        public const string INI_SECTION_OTHER = "config";
        public const string INI_KEY_CLOSE_AD = "closeAd";
    }
}
