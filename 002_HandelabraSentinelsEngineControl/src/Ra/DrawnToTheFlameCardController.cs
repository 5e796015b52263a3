/*
 * Card whose play does nothing and whose power deals fire damage from the character card to
 * non-hero cards. The amount equals the number of villain ongoing cards currently in play. The
 * constructor adds a display line showing that same count.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
    public class DrawnToTheFlameCardController : CardController
    {
        public DrawnToTheFlameCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
			SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((c) => c.IsVillain && c.IsOngoing, "villain ongoing", true, false));
        }

        public override IEnumerator Play()
        {
            // Play yields once with no action; the card acts only through its power.
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
			// The delegate ignores its target, so every target gets the same amount; with three
			// villain ongoings in play, each takes 3.
			Func<Card, int?> X = (Card target) => GetNumberOfVillainOngoingCardsInPlay();

			IEnumerator damageE = DealDamage(CharacterCard, (Card card) => !card.IsHero, X, DamageType.Fire);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(damageE);
			}
			else
			{
				GameController.ExhaustCoroutine(damageE);
				yield return null;
			}
        }

		private int GetNumberOfVillainOngoingCardsInPlay()
		{
			// With no villain ongoing cards in play, the count and the damage are 0.
			List<Card> list = GameController.FindCardsWhere((Card c) => c.IsVillain && c.IsOngoing && c.IsInPlay, true).ToList<Card>();

			return list.Count();
		}
    }
}
