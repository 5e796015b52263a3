using System;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
	// Play 1 card; draw 1 card.
	// At the START of your turn, Tachyon deals Tachyon 2 sonic damage or this card is destroyed.
    public class PushingTheLimitsCardController : CardController
    {
		public PushingTheLimitsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override void AddTriggers()
        {
			// Play 1 card; draw 1 card.
			AddAdditionalPhaseActionTrigger(this.TurnTaker, Phase.PlayCard, 1);
			AddAdditionalPhaseActionTrigger(this.TurnTaker, Phase.DrawCard, 1);

			// At the START of your turn, Tachyon deals Tachyon 2 sonic damage or this card is destroyed.
			AddDealDamageOrDestroyThisCardTrigger((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsStart && phaseChange.ToPhase.TurnTaker == this.TurnTaker, this.CharacterCard, this.CharacterCard, 2, DamageType.Sonic);
		}

        public override IEnumerator Play()
		{
		    // Play 1 card; draw 1 card.
			IEnumerator playE = AddAdditionalPhaseActionPlay(Phase.PlayCard, 1);
			IEnumerator drawE = AddAdditionalPhaseActionPlay(Phase.DrawCard, 1);
			
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(playE);
				yield return base.GameController.StartCoroutine(drawE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(playE);
				base.GameController.ExhaustCoroutine(drawE);
				yield return null;
			}
		}
	}
}
