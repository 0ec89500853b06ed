/*
 * Exposes one public, writable static string; instances carry no state.
 */
namespace Peltaro.Cistalk
{
	public class Chrom
	{
		public Chrom()
		{
		}

		public static string text_code_csharp = "text_code_csharp_16";
	}
}
