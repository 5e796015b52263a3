using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class ImpaleCardController : CardController
	{
		public ImpaleCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
            // Triggers are added only once this card is in play, by which time Card.Location
            // should be next to its chosen target.
            AllowAddingTriggersBeforePlay = false;
		}

		public override void AddTriggers()
		{
			// At the start of the villain turn, Impale deals 2 cold damage to the villain target it
            // is next to.
            AddStartOfTurnTrigger(TurnTaker, StartOfTurnResponse, TriggerType.DealDamage);

            // Impale is destroyed when its target leaves, so it does not outlive the card it
            // damages.
            AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger();
		}

		public override IEnumerator Play()
		{
            // When this card enters play, select a non hero target.
            // Move this card next to that target
            IEnumerator moveE = SelectCardAndMoveThisCardNextToIt((Card card) => card.IsTarget && !card.IsHero, null, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(moveE);
            }
            else
            {
                GameController.ExhaustCoroutine(moveE);
                yield return null;
            }
		}

        private IEnumerator StartOfTurnResponse(PhaseChangeAction phaseChange)
        {
            // The target is the card whose next-to area holds Impale. The damage comes from this
            // deck's character card, not from Impale.
            IEnumerator dealDamageE = DealDamage(CharacterCard, Card.Location.OwnerCard, 2, DamageType.Cold);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
        }
	}
}
