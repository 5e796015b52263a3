/*
 * Parses the product catalog JSON into two dictionaries, one of products and one of expansions,
 * each keyed by its JSON property name, and answers lookups over them. Products come from the
 * "products" object and expansions from "expansions". The store manager registers
 * AvailableProducts and maps store callbacks back through FindProductByUnibillerID. The list
 * properties build new lists on each call, while AvailableProducts and AllExpansionDeckIdentifiers
 * are lazy queries evaluated when enumerated.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;

namespace Handelabra.Sentinels.View
{
	public class ProductDataModel
	{
		[NonSerialized]
		private Dictionary<string, Product> _products = new Dictionary<string, Product>();
		[NonSerialized]
		private Dictionary<string, Expansion> _expansions = new Dictionary<string, Expansion>();
		
		public ProductDataModel(string jsonText)
		{
			// Any parse or construction error is logged and swallowed, leaving whatever was added
			// before it. For example, a bad expansion entry keeps all products but only the
			// expansions read before that entry.
			try
			{
				JSONObject jsonObject = JSONObject.Parse(jsonText);
				var jsonProductObjects = jsonObject.GetObject("products");
				foreach (var jsonElement in jsonProductObjects)
				{
					var product = new Product(jsonElement.Key, jsonElement.Value.Obj);
					// Assigning through the indexer means a repeated key replaces the earlier
					// entry instead of throwing.
					_products[jsonElement.Key] = product;
				}
				
				jsonProductObjects = jsonObject.GetObject("expansions");
				foreach (var jsonElement in jsonProductObjects)
				{
					var expansion = new Expansion(jsonElement.Key, jsonElement.Value.Obj);
					_expansions[jsonElement.Key] = expansion;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		
		public IEnumerable<Product> AllProducts
		{
			get {
				return _products.Values;
			}
		}
		
		public IEnumerable<Product> AvailableProducts
		{
			get {
				// Deferred query: the filter runs again each time the result is enumerated.
				return AllProducts.Where(p => p.Available);
			}
		}
		
		public IEnumerable<Expansion> AllExpansions
		{
			get {
				return _expansions.Values;
			}
		}
		
		public IEnumerable<string> AllExpansionDeckIdentifiers
		{
			get {
				// Union drops duplicates. The three per-type lists do not, and keep an identifier
				// once for each expansion that lists it.
				return AllExpansionHeroDeckIdentifiers.Union(AllExpansionVillainDeckIdentifiers).Union(AllExpansionEnvironmentDeckIdentifiers);
			}
		}
		
		public IEnumerable<string> AllExpansionHeroDeckIdentifiers
		{
			get {
				List<string> identifiers = new List<string>();
				foreach (var expansion in _expansions.Values)
				{
					identifiers.AddRange(expansion.HeroDeckIdentifiers);
				}
				return identifiers;
			}
		}
		
		public IEnumerable<string> AllExpansionVillainDeckIdentifiers
		{
			get {
				List<string> identifiers = new List<string>();
				foreach (var expansion in _expansions.Values)
				{
					identifiers.AddRange(expansion.VillainDeckIdentifiers);
				}
				return identifiers;
			}
		}
		
		public IEnumerable<string> AllExpansionEnvironmentDeckIdentifiers
		{
			get {
				List<string> identifiers = new List<string>();
				foreach (var expansion in _expansions.Values)
				{
					identifiers.AddRange(expansion.EnvironmentDeckIdentifiers);
				}
				return identifiers;
			}
		}
		
		public Product FindProduct(string productIdentifier)
		{
			Product product = null;
			// Returns null for an unknown identifier.
			_products.TryGetValue(productIdentifier, out product);
			return product;
		}
		
		public IEnumerable<Product> FindProductsWithExpansion(string expansionIdentifier)
		{
			List<Product> matchingProducts = new List<Product>();
			
			foreach (var product in _products.Values)
			{
				if (product.ExpansionIdentifiers.Contains(expansionIdentifier))
				{
					matchingProducts.Add(product);
				}
			}
			
			return matchingProducts;
		}
		
		public Product FindProductByiOSProductID(string iOSProductID)
		{
            return _products.Values.FirstOrDefault(p => p.iOSProductID == iOSProductID);
		}

		/// <summary>
		/// Compares against GoogleProductID, mirroring Product.UnibillIdentifier; the first match
		/// in dictionary order wins.
		/// </summary>
		public Product FindProductByUnibillerID(string unibillerID)
        {
            return _products.Values.FirstOrDefault(p => p.GoogleProductID == unibillerID);
		}
		
		public IEnumerable<string> AllExpansionIdentifiers
		{
			get {
				return _expansions.Keys;
			}
		}
		
		/// <summary>
		/// Returns the first expansion whose DeckIdentifiers contain the deck, or null if there is
		/// none.
		/// </summary>
		public Expansion FindExpansionWithDeckIdentifier(string deckIdentifier)
		{
			foreach (var expansion in _expansions.Values)
			{
				if (expansion.DeckIdentifiers.Contains(deckIdentifier))
				{
					return expansion;
				}
			}
			
			return null;
		}
		
		public IEnumerable<Expansion> FindExpansionsWithDeckIdentifiers(IEnumerable<string> deckIdentifiers)
		{
			List<Expansion> expansions = new List<Expansion>();
			
			foreach (var expansion in _expansions.Values)
			{
				// An expansion is included when it shares at least one deck identifier with the
				// input; for example, input {a, b} includes an expansion that holds only b.
				if (expansion.DeckIdentifiers.Any(d => deckIdentifiers.Contains(d)))
				{
					expansions.Add(expansion);
				}
			}
			
			return expansions;
		}
	}
}
