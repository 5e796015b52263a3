using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
	/// <summary>
	/// Grants one extra power use during this hero's power phase, both on the turn it is played and
	/// on later turns.
	/// </summary>
	public class UtilityBeltCardController : CardController
	{
		//==============================================================
		// You may use an additional power during your power phase.
		//==============================================================

		public UtilityBeltCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override void AddTriggers()
		{
            // Covers the power phase of later turns while the card stays in play.
            this.AddAdditionalPhaseActionTrigger(this.TurnTaker, Phase.UsePower, 1);
		}

		public override IEnumerator Play()
		{
			// You may use an additional power.
            IEnumerator additionalE = this.AddAdditionalPhaseActionPlay(Phase.UsePower, 1);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(additionalE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(additionalE);
			}
			yield break;
		}
	}

	public class StunBoltCardController : CardController
	{
		//==============================================================
		// {TheWraith} deals 1 target 1 projectile damage.
        // Until the start of your next turn, reduce damage dealt by
        // that target by 1.
		//==============================================================
		
		public StunBoltCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		/// <summary>
		/// The card does nothing on entering play; its effect is only its power.
		/// </summary>
		public override IEnumerator Play()
		{
            yield break;
		}

        /// <summary>
        /// Only one target is chosen, and the reduction hooks onto that selection through the
        /// response argument.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            // Receives the target selection, so the follow-up response knows which card to reduce.
            var storedResults = new List<SelectCardDecision>();

            // {TheWraith} deals 1 target 1 projectile damage.
            // Until the start of your next turn, reduce damage dealt by that target by 1.
            var dealDamageE = SelectTargetAndDealDamage(this.CharacterCard, 1, DamageType.Projectile, false, false, null, storedResults, null, false, false, null, ReduceDamageDealtByThatTargetBy1UntilTheStartOfYourNextTurnResponse, true);
            
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamageE);
            }
            yield break;
        }
	}

}
