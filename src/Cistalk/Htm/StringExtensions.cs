using Peltaro.Text;

namespace Peltaro.Cistalk.Htm
{
	/// <summary>
	/// Text helpers called as extensions on strings.
	/// </summary>
	public static class StringExtensions
	{
		public static string NounWithArticle(this string noun)
		{
			return TextString.NounWithArticle(noun);
		}
	}
}
