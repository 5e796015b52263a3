/*
 * Runs a three-step play effect in order: draw one card, move a module card from the deck to the
 * hand, then let the hero play a card from the hand. Each step finishes before the next one is
 * built, so the module found can be the card played.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class OnboardModuleInstallationCardController : CardController
	{
		public OnboardModuleInstallationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        /// <summary>
        /// Adds no triggers, so the card does nothing outside Play.
        /// </summary>
        public override void AddTriggers()
        {

        }

		public override IEnumerator Play()
		{
            IEnumerator drawE = DrawCard(HeroTurnTakerController.HeroTurnTaker, true, null);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(drawE);
            }
            else
            {
                GameController.ExhaustCoroutine(drawE);
                yield return null;
            }

            HeroTurnTaker hero = HeroTurnTakerController.HeroTurnTaker;
            MoveCardDestination[] destinations = new MoveCardDestination[] { new MoveCardDestination(hero.Hand) };
            // Only cards whose IsModule is true can be chosen, and hand is the only destination.
            IEnumerator findModuleE = SelectCardFromLocationAndMoveIt(HeroTurnTakerController, hero.Deck, new LinqCardCriteria((card) => card.IsModule, "module"), destinations, false, true, true);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(findModuleE);
            }
            else
            {
                GameController.ExhaustCoroutine(findModuleE);

                yield return null;
            }

            // This runs after the search, so the module just added to the hand is one of the
            // choices.
            IEnumerator playE = SelectAndPlayCardFromHand(HeroTurnTakerController, true);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(playE);
            }
            else
            {
                GameController.ExhaustCoroutine(playE);

                yield return null;
            }

		}
	}
}
