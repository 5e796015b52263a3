/*
 * When played, hero cards gain 1 HP, then each player may move a card from their trash to the top
 * of their deck. The constructor displays trash counts for heroes whose character card is not
 * flipped.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
	public class VernalSonataCardController : CardController
	{
        public VernalSonataCardController(Card card, TurnTakerController turnTakerController)
			:base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCardsAtLocations(() => GameController.FindHeroTurnTakerControllers().Where(httc => !httc.CharacterCard.IsFlipped).Select(httc => httc.TurnTaker.Trash));
        }

        public override IEnumerator Play()
        {
            IEnumerator healCoroutine = this.GainHP(this.HeroTurnTakerController, (Card c) => c.IsHero, 1);
            // Matching is by identifier, so every copy of Vernal Sonata is excluded, not just this
            // card.
            IEnumerator moveCoroutine = EachPlayerMayMoveACardFromTheirTrashToTheTopOfTheirDeck(
                new LinqCardCriteria((Card c) => c.Identifier != "VernalSonata", "other than Vernal Sonata"));

            // Healing always finishes before the trash move starts, in either coroutine mode.
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(healCoroutine);
                yield return this.GameController.StartCoroutine(moveCoroutine);
            }
            else
            {
                // Both steps run to completion synchronously, then a single null is yielded.
                this.GameController.ExhaustCoroutine(healCoroutine);
                this.GameController.ExhaustCoroutine(moveCoroutine);
                yield return null;
            }

            yield break;
        }
	}
}
