/*
 * Turns one expansion's JSON entry into an object. The constructor stores the identifier and title
 * and copies the string items of the heroes, villains and environments arrays into three lists.
 * The properties then expose those lists one kind at a time, or all three merged.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System.Linq;

namespace Handelabra.Sentinels.View
{
	public class Expansion
	{
		public Expansion(string identifier, JSONObject jsonObject)
		{
			Identifier = identifier;
			Title = jsonObject.GetString("title");

			var heroesArray = jsonObject.GetArray("heroes");
			// Each array element's Str becomes one identifier, and the lists keep the order used
			// in the JSON.
			_heroDeckIdentifiers.AddRange(heroesArray.Select(i => i.Str));

			var villainsArray = jsonObject.GetArray("villains");
			_villainDeckIdentifiers.AddRange(villainsArray.Select(i => i.Str));

			var environmentArray = jsonObject.GetArray("environments");
			_environmentIdentifiers.AddRange(environmentArray.Select(i => i.Str));
		}

		public string Identifier { get; private set; }
		public string Title { get; private set; }

		/// <summary>
		/// Includes Hero, Villain and Environment deck identifiers
		/// </summary>
		public IEnumerable<string> DeckIdentifiers
		{ get {
			// Union drops duplicates, so an identifier listed under two kinds appears once. The
			// order is heroes, then villains, then environments, and the query is rebuilt on every
			// read.
			return HeroDeckIdentifiers.Union(VillainDeckIdentifiers).Union(EnvironmentDeckIdentifiers);
		} }

		public IEnumerable<string> HeroDeckIdentifiers
		{ get {
			// The backing list itself is returned, not a copy.
			return _heroDeckIdentifiers;
		} }

		public IEnumerable<string> VillainDeckIdentifiers
		{ get {
			return _villainDeckIdentifiers;
		} }

		public IEnumerable<string> EnvironmentDeckIdentifiers
		{ get {
			return _environmentIdentifiers;
		} }

		private List<string> _heroDeckIdentifiers = new List<string>();
		private List<string> _villainDeckIdentifiers = new List<string>();
		private List<string> _environmentIdentifiers = new List<string>();
	}
}
