/*
 * Implements the Freedom Six version of Bunker's hero character card, with three incapacitated
 * abilities chosen by index and one power. The power lets the player optionally discard a mode
 * card, then uses the recorded selection to decide whether an ongoing card is destroyed. Each game
 * step is a coroutine that is yielded to the Unity runner when UseUnityCoroutines is set and
 * otherwise run through ExhaustCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
	public class BunkerFreedomSixCharacterCardController : HeroCharacterCardController
    {
		public BunkerFreedomSixCharacterCardController (Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
		{
		}

        /// <summary>
        /// Indexes 0, 1 and 2 map to the three incapacitated abilities; any other index falls
        /// through the switch and does nothing.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        //[b]Incapacitated Ability 1:[/b] One player may draw a card.
                        IEnumerator drawCoroutine = SelectHeroToDrawCard(this.HeroTurnTakerController, false, true); 
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(drawCoroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(drawCoroutine);
                        }
                        break;
                    }
                case 1:
                    {
                        // [b]Incapacitated Ability 2:[/b] Destroy an ongoing card.
                        IEnumerator destroyOngoingCoroutine = SelectAndDestroyCard(HeroTurnTakerController,
                            new LinqCardCriteria((c) => c.IsOngoing, "ongoing"));
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(destroyOngoingCoroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(destroyOngoingCoroutine);
                        }
                        break;
                    }
                // optionalMoveCard is false, so once a player is chosen they must move a card from
                // their own trash into their own deck.
                case 2:
                    {
                        // [b]Incapacitated Ability 3:[/b] One player puts a card from their trash into their deck.
                        IEnumerator moveCardCoroutine = SelectHeroToMoveCardFromTrash(this.HeroTurnTakerController,
                            hero => hero.TurnTaker.Deck, optionalMoveCard: false);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(moveCardCoroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(moveCardCoroutine);
                        }
                        break;
                    }
            }
            yield break;
        }

		/// <summary>
		/// The index parameter is never read, so every call runs the same power.
		/// </summary>
		public override IEnumerator UsePower(int index = 0)
		{
            //You may discard a mode card.
			List<SelectCardDecision> storedCards = new List<SelectCardDecision>();       
            // The discard is optional and limited to cards with IsMode; each decision is collected
            // in storedCards for the check below.
            IEnumerator discardCoroutine = base.SelectAndDiscardCard(this.HeroTurnTakerController, true, (c) => c.IsMode, storedCards);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(discardCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(discardCoroutine);
            }
            //If a mode card was discarded, destroy an ongoing card.
            if (storedCards.Any((SelectCardDecision d) => d.SelectedCard != null))
            {
                // This runs only when some decision has a selected card, so declining the discard,
                // or holding no mode card, skips the destroy.
                IEnumerator destroyOngoingCoroutine = SelectAndDestroyCard(HeroTurnTakerController,
                         new LinqCardCriteria((c) => c.IsOngoing, "ongoing"));
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroyOngoingCoroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroyOngoingCoroutine);
                }           
            }
        }
	}
}
