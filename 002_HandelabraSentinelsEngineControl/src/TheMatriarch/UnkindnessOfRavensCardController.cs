using System;
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	public class UnkindnessOfRavensCardController : CardController

	{
		public UnkindnessOfRavensCardController (Card card, TurnTakerController turnTakerController) : base (card, turnTakerController)
		{
		}

	public override void AddTriggers ()
		{
			// Registered on this card's own turn taker, so it fires only at the start of the
			// villain turn.
			this.AddStartOfTurnTrigger (this.TurnTaker, new Func<PhaseChangeAction, IEnumerator> (DamageExceptLowest), TriggerType.DealDamage);
		}

	/// <summary>
	/// The TargetInfo sets apart one lowest-HP hero target to skip, as the card text requires.
	/// </summary>
	private IEnumerator DamageExceptLowest (PhaseChangeAction phase)
		{
			//At the start of your turn, Unkindness of Ravens deals each hero target other than the hero target with the lowest HP 1 projectile damage.
			IEnumerator e = base.DealDamage (base.Card, (Card card) => card.IsHero, 1, DamageType.Projectile, false, false, null, null, null, false, new TargetInfo (HighestLowestHP.LowestHP, 1, 1, new Func<Card, bool> ((Card c) => c.IsHero)), null);
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine (e);
			} else {
				// Runs the damage to completion synchronously, then yields once so the caller
				// still gets a step.
				base.GameController.ExhaustCoroutine (e);
				yield return null;
			}
		}
	}

		
}
