/*
 * Deals 2 cold to one chosen target and 2 fire to a different target, then 1 cold and 1 fire to
 * Absolute Zero's own character card. The selection made in the first damage step is kept so the
 * second step can exclude it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class HoarfireCardController : CardController
	{
		public HoarfireCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
            List<SelectCardDecision> targets = new List<SelectCardDecision>();

            // The targets list receives the decision made here; damage2 reads that list later.
            IEnumerator damage1 = SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Cold, false, false, null, targets);
            // The filter reads targets each time it runs, so it sees the first choice only because
            // damage1 finishes first. Reordering the steps would let the same target be chosen
            // twice.
            IEnumerator damage2 = SelectTargetAndDealDamage(CharacterCard, 2, DamageType.Fire, false, false, (card) => !targets.Select((d) => d.SelectedCard).Contains(card));
            IEnumerator damage3 = DealDamage(CharacterCard, CharacterCard, 1, DamageType.Cold, false, false);
            IEnumerator damage4 = DealDamage(CharacterCard, CharacterCard, 1, DamageType.Fire, false, false);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damage1);
                yield return GameController.StartCoroutine(damage2);
                yield return GameController.StartCoroutine(damage3);
                yield return GameController.StartCoroutine(damage4);
            }
            else
            {
                // In synchronous mode each step finishes before the next starts, so the order of
                // all four is kept.
                GameController.ExhaustCoroutine(damage1);
                GameController.ExhaustCoroutine(damage2);
                GameController.ExhaustCoroutine(damage3);
                GameController.ExhaustCoroutine(damage4);

                yield return null;
            }
		}
	}
}
