// A stand-in written for this project. The module's texts are hidden from a reader; this class
// reveals none of them: ReplaceTags gives back a placeholder made of the number it is given
// (its digits as text), e.g. 34 -> "34".
namespace briveTia
{
	public static class Locale
	{
		public static string ReplaceTags(int tag)
		{
			return tag.ToString();
		}
	}
}
