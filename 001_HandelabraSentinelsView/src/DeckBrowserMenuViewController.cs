/*
 * Fills the deck browser grid at startup with a hero, a villain and an environment section, then
 * makes sure main menu music plays. Each section resolves its identifiers through the deck
 * definition cache, sorts the decks by SortName and adds one header followed by one cell per deck.
 * Each cell is tied to the shared scroll view, so dragging a cell scrolls the list.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class DeckBrowserMenuViewController : MonoBehaviour
    {
        public UIScrollView ScrollView;

        public UIGrid Grid;

        public GameObject HeaderPrefab;

        public GameObject DeckPrefab;

        private void Start()
        {
            AddSection("Heroes", DLCHelper.AllPlayableHeroIdentifiers);
            AddSection("Villains", DLCHelper.AllPlayableVillainIdentifiers);
            AddSection("Environments", DLCHelper.AllPlayableEnvironmentIdentifiers);
            MusicHelper.EnsureMusicIsPlaying(GameConstants.MainMenuMusicID);
        }

        /// <summary>
        /// An empty identifier list still adds the header, with no cells under it.
        /// </summary>
        private void AddSection(string name, IEnumerable<string> deckIdentifiers)
        {
            var header = NGUITools.AddChild(Grid.gameObject, HeaderPrefab);
            header.name = name;
            header.GetComponent<UILabel>().text = name;
            var decks = deckIdentifiers.Select(d => DeckDefinitionCache.GetDeckDefinition(d))
                                            .OrderBy(d => d.SortName);
            foreach (var deck in decks)
            {
                var deckGO = NGUITools.AddChild(Grid.gameObject, DeckPrefab);
                DeckBrowserMenuCell cell = deckGO.GetComponent<DeckBrowserMenuCell>();
                cell.ConfigureWithDeckDefinition(deck);
                deckGO.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }
        }

        private void Update()
        {
            
        }
    }
}
