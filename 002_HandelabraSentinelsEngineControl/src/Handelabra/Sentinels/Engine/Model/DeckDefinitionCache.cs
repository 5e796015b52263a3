/*
 * Holds one shared DeckDefinition per identifier, built lazily on first request and reused after
 * that.
 */
using System.Collections.Generic;
namespace Handelabra.Sentinels.Engine.Model
{
	public static class DeckDefinitionCache
	{
		private static Dictionary<string, DeckDefinition> _cache = new Dictionary<string, DeckDefinition>();
		/// <summary>
		/// A Dictionary lookup throws on a null identifier. Repeated calls with the same identifier
		/// return the same instance.
		/// </summary>
		public static DeckDefinition GetDeckDefinition(string identifier)
		{
			DeckDefinition result = null;
			if (!DeckDefinitionCache._cache.ContainsKey(identifier))
			{
				result = new DeckDefinition(identifier);
				DeckDefinitionCache._cache[identifier] = result;
			}
			else
			{
				result = DeckDefinitionCache._cache[identifier];
			}
			return result;
		}
	}
}
