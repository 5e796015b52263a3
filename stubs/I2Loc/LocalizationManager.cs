// Stand-in for I2.Loc (I2 Localization): LocalizationManager and LanguageSource. A source holds no terms
// here, so a term comes back as its own text without the "Category/" prefix, which is the English wording
// the client passes in.
using System.Collections.Generic;

namespace I2.Loc
{
	public class LanguageSource : UnityEngine.MonoBehaviour
	{
	}

	public static class LocalizationManager
	{
		private static readonly List<LanguageSource> sources = new List<LanguageSource>();

		public static string CurrentLanguage { get; set; }

		public static void AddSource(LanguageSource source)
		{
			if (!sources.Contains(source))
			{
				sources.Add(source);
			}
		}

		public static string GetTermTranslation(string term, bool fixForRTL)
		{
			if (string.IsNullOrEmpty(term))
			{
				return string.Empty;
			}
			int slash = term.IndexOf('/');
			return slash >= 0 ? term.Substring(slash + 1) : term;
		}
	}
}
