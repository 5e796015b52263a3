/*
 * A one-shot villain card. It first has the villain character card regain 10 HP, then sets every
 * other citizen's HP to its maximum.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class HealingLightCardController : CardController
	{
		public HealingLightCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			//The villain character regains 10 HP, then each other citizen is restored to its maximum HP.
			IEnumerator healE = GainHP(CharacterCard, 10);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(healE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(healE);
				yield return null;
			}

			// The character card is excluded here, so the earlier 10 HP gain is all it receives
			// rather than a full reset. Example: a citizen at 2 of 8 HP is set to 8.
			IEnumerator healAllE = SetHP(DecisionMaker, (Card card) => card.IsCitizen && card != CharacterCard, (Card card) => card.MaximumHitPoints.Value);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(healAllE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(healAllE);
				yield return null;
			}
			yield break;
		}
	}
}
