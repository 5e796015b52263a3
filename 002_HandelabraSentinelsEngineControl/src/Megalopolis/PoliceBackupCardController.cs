using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
	public class PoliceBackupCardController : CardController
	{
		public PoliceBackupCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		/// <summary>
		/// The discard trigger runs before the discard resolves, so this card is destroyed ahead of
		/// it.
		/// </summary>
		public override void AddTriggers()
		{
			// At the end of the environment turn, Police deal 1 projectile damage
			// to the villain target with the highest HP.
			base.AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);

			// When a villain card is discarded, destroy this card.
			AddTrigger<MoveCardAction>((MoveCardAction moveCard) => moveCard.CardToMove.IsVillain && moveCard.Destination.IsTrash && (moveCard.Origin.IsHand || moveCard.Origin.IsDeck || moveCard.Origin.IsRevealed),
										DestroyThisCardResponse, TriggerType.DestroyCard, TriggerTiming.Before);
		}

		public override IEnumerator Play()
		{
			yield return null;
		}


		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			// This card itself deals the damage, to a single villain target chosen by highest HP.
			IEnumerator damage = DealDamageToHighestHP(Card, 1, (Card c) => c.IsVillain, 
													1, 
													DamageType.Projectile, numberOfTargets: 1);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(damage);
			}
			else
			{
				GameController.ExhaustCoroutine(damage);
				yield return null;
			}
		}
	}
}
