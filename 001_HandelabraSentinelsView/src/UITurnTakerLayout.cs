/*
 * Base Unity component for one screen layout. It holds card areas and character-panel slots
 * assigned in the inspector. It moves UIGameView's shared hero, villain and environment panels
 * into those slots and fills or empties its card areas. Callers position panels with
 * TransitionToLayout, then sync card views with SpawnCardsForLayout, and clear them with the Clear
 * methods. Unassigned areas or slots are skipped, and a missing environment slot hides the
 * environment panel. Hero slots pair with GameController.AllHeroes by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.View;

namespace Handelabra.Sentinels.View
{
    public class UITurnTakerLayout : MonoBehaviour
    {
        // Hand and Play areas
        public UICardLocation handArea;
        /// <summary>
        /// Only the active hero's play area is spawned here, not every hero's.
        /// </summary>
        public UICardLocation cardsInPlayArea;

        // Villain and Environment Areas
        public UICardLocation villainCardsInPlayArea;
        public UICardLocation environmentCardsInPlayArea;

        /// <summary>
        /// Kept in AllHeroes order. TransitionToLayout and ConfigureHeroPanelLocations index it by
        /// hero position, so it needs at least one slot per hero.
        /// </summary>
        public List<UICharacterPanelLocation> heroPanelLocations;
        /// <summary>
        /// When this is null the active hero stays in its own slot.
        /// </summary>
        public UICharacterPanelLocation ActiveHeroPanelLocation;

        public UICharacterPanelLocation villainPanelLocation;

        public UICharacterPanelLocation environmentPanelLocation;

        /// <summary>
        /// Updates the panels for the specified turntaker, and moves the hand and play area away
        /// (a new layout is being transitioned to). This method only moves the panels and
        /// hand/play areas, it does NOT instantiate any card views.
        /// </summary>
        public void TransitionToLayout(TurnTaker nextTurnTaker, bool animated)
        {
            if (heroPanelLocations != null)
            {
                // The index advances for every hero, including the one sent to the active slot,
                // whose home slot stays empty. For heroes A, B and C with B next, A goes to slot
                // 0, B to the active slot, C to slot 2, and slot 1 is unused.
                int index = 0;
                foreach (HeroTurnTaker ht in UIGameView.Instance.GameController.AllHeroes)
                {
                    HeroTurnTaker heroTurnTaker = ht;
                    UICharacterPanel panel = UIGameView.Instance.heroPanels[heroTurnTaker.Identifier];
                    // Use first panel to handle the currently selected hero
                    UICharacterPanelLocation panelTarget;
                    // The IsHero check keeps villain or environment turns from claiming the active
                    // hero slot.
                    if (nextTurnTaker == heroTurnTaker && nextTurnTaker.IsHero && ActiveHeroPanelLocation != null)
                    {
                        panelTarget = this.ActiveHeroPanelLocation;
                    }
                    else
                    {
                        panelTarget = this.heroPanelLocations[index];
                    }
                    panel.UpdatePanelToTarget(panelTarget, animated);
                    index++;
                }
            }

            if (this.villainPanelLocation != null)
            {
                UIGameView.Instance.villainPanel.UpdatePanelToTarget(this.villainPanelLocation, animated);
            }


            // Showing or hiding here keeps the environment panel from lingering from a previous
            // layout.
            if (this.environmentPanelLocation != null)
            {
                UIGameView.Instance.environmentPanel.gameObject.SetActive(true);
                UIGameView.Instance.environmentPanel.UpdatePanelToTarget(this.environmentPanelLocation, animated);
            }
            else
            {
                UIGameView.Instance.environmentPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clears the play and hand area card locations. This does no clear villain or environment play areas.
        /// </summary>
        public void ClearPlayAndHandAreas()
        {
            if (handArea != null)
            {
                handArea.RemoveAllCardViews();
            }
            if (cardsInPlayArea != null)
            {
                cardsInPlayArea.RemoveAllCardViews();
            }
        }

        /// <summary>
        /// Clear all card locations controlled by this layout, including villain and evnrironment.
        /// </summary>
        public void ClearAllCards()
        {
            ClearPlayAndHandAreas();
            if (villainCardsInPlayArea != null)
            {
                villainCardsInPlayArea.RemoveAllCardViews();
            }
            if (environmentCardsInPlayArea != null)
            {
                environmentCardsInPlayArea.RemoveAllCardViews();
            }
        }

        /// <summary>
        /// With animated false, smoothing is turned off so views snap into place, then turned back
        /// on 0.3 seconds later by EnableSmoothness.
        /// </summary>
        private IEnumerator SpawnCards(UICardLocation cardLocation, Location location, bool animated)
        {
            if (cardLocation != null)
            {
                cardLocation.SetSmoothAnimation(animated);
                yield return StartCoroutine(cardLocation.SyncCardViewsToLocation(location, false, false));
                if (!animated)
                {
                    // This is started but not awaited, so SpawnCards finishes without waiting the
                    // 0.3 seconds.
                    StartCoroutine(EnableSmoothness(cardLocation));
                }
            }
        }

        private IEnumerator EnableSmoothness(UICardLocation cardLocation)
        {
            yield return new WaitForSeconds(0.3f);
            cardLocation.SetSmoothAnimation(true);
            yield return null;
        }

        public IEnumerator SpawnCardsForLayout(TurnTaker turnTaker, bool animated)
        {
            // On a villain or environment turn no hand or hero play cards are spawned; the villain
            // and environment areas below are filled on every call.
            if (turnTaker != null && turnTaker.IsHero)
            {
                // Don't just spawn all of the play and hand areas, only spawn the active TurnTaker's cards.
                var currentHero = turnTaker.ToHero();
                // Each area finishes syncing before the next begins: hand, hero play area,
                // villain, then environment.
                yield return StartCoroutine(SpawnCards(handArea, currentHero.Hand, animated));
                yield return StartCoroutine(SpawnCards(cardsInPlayArea, currentHero.PlayArea, animated));
            }

            // The villain and environment controllers are looked up without a null check, so both
            // must exist in the game.
            TurnTaker villain = UIGameView.Instance.GameController.FindVillainTurnTakerController().TurnTaker;
            yield return StartCoroutine(SpawnCards(villainCardsInPlayArea, villain.PlayArea, animated));

            TurnTaker environment = UIGameView.Instance.GameController.FindEnvironmentTurnTakerController().TurnTaker;
            yield return StartCoroutine(SpawnCards(environmentCardsInPlayArea, environment.PlayArea, animated));
        }

        public void ConfigureHeroPanelLocations(IEnumerable<HeroTurnTaker> heroes, GameObject playerMarkerPrefab)
        {
            // For each hero, assign it to a panel location
            for (int i = 0; i < heroes.Count(); i++)
            {
                HeroTurnTaker currentHero = heroes.ElementAt(i);
                // Slot i is bound to hero i, the same pairing TransitionToLayout uses.
                UICharacterPanelLocation panelLocation = this.heroPanelLocations[i];

                panelLocation.ConfigureForHero(currentHero, playerMarkerPrefab);
            }
        }

        public void UpdateAllPlayerMarkers()
        {
            foreach (UICharacterPanelLocation panelLocation in this.heroPanelLocations)
            {
                // Slots that were never given a marker through ConfigureForHero are skipped.
                if (panelLocation.PlayerMarker != null)
                {
                    panelLocation.PlayerMarker.UpdatePlayer();
                }
            }
        }
    }
}
