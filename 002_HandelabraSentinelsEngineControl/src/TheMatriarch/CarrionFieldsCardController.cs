/*
 * Makes this card answer each destroyed Fowl with 1 toxic damage to hero targets, sparing the hero
 * target with the highest HP; AddTriggers registers the trigger and the private method deals the
 * damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	public class CarrionFieldsCardController : CardController
		
	{
		public CarrionFieldsCardController (Card card, TurnTakerController turnTakerController) : base (card, turnTakerController)
		{
		}

		public override void AddTriggers ()
		{
			// Checking WasCardDestroyed as well as IsFowl stops the damage from firing when a
			// destroy attempt did not actually remove the Fowl.
			base.AddTrigger<DestroyCardAction> (fowl => fowl.CardToDestroy.Card.IsFowl && fowl.WasCardDestroyed, new Func<DestroyCardAction, IEnumerator> (DealDamageExceptHighestResponse), TriggerType.DealDamage, TriggerTiming.After, ActionDescription.Unspecified, false, true, null);
		}

		//When a Fowl is destroyed, Carrion Fields deals each hero target other than the hero target with the highest HP 1 toxic damage.
		private IEnumerator DealDamageExceptHighestResponse (DestroyCardAction destroyCard)
		{
			IEnumerator e = base.DealDamage (base.Card, (Card card) => card.IsHero, 1, DamageType.Toxic, false, false, null, null, null, false, new TargetInfo (HighestLowestHP.HighestHP, 1, 1, new Func<Card, bool> ((Card c) => c.IsHero)), null);
			// Under Unity the damage runs as a coroutine; otherwise ExhaustCoroutine runs it to
			// completion before null is yielded.
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine (e);
			} else {
				base.GameController.ExhaustCoroutine (e);
				yield return null;
			}
		}
	}
}
