using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.WagnerMarsBase
{
	public class MeteorStormCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{

		public MeteorStormCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		/// <summary>
		/// Immunity covers every damage action while this card is in play. The skip trigger fires
		/// after any hero's turn starts, so the first hero turn ends this card.
		/// </summary>
		public override void AddTriggers()
		{
			// All targets are immune to damage.
			AddImmuneToDamageTrigger((DealDamageAction dealDamage) => true);

			// At the start of a hero’s turn, that hero’s turn is skipped and this card is destroyed.
			this.AddTrigger<PhaseChangeAction>((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsStart && phaseChange.ToPhase.IsHero, SkipTheirTurnToDestroyThisCardResponse, new TriggerType[] { TriggerType.SkipTurn, TriggerType.DestroyCard }, TriggerTiming.After);
		}

		public override IEnumerator Play()
		{
			//Nothing to play above what was in intialization.
			yield return null;
			yield break;
		}
	}
}
