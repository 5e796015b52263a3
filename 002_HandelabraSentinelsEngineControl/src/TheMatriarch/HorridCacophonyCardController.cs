/*
 * Destroys hero Ongoing cards and then has the villain character deal sonic damage to every
 * non-villain target. When no hero Ongoing card is in play, it posts a low-priority message and
 * writes a debug log instead of asking for a choice, and the damage still follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	public class HorridCacophonyCardController : CardController
	{
		public HorridCacophonyCardController (Card card, TurnTakerController turnTakerController) : base (card, turnTakerController)
		{
		}

		public override IEnumerator Play ()
		{
			// Destroy H Hero Ongoing cards.
			if (this.GameController.FindCardsWhere (card => card.IsInPlay && card.IsOngoing && card.IsHero, true).Count () > 0) {
				// The decision maker picks hero Ongoing cards to destroy, and the count passed is
				// Game.H, so with four heroes four cards are asked for.
				IEnumerator destroyE = base.SelectAndDestroyCards (base.DecisionMaker, new LinqCardCriteria (c => c.IsOngoing && c.IsHero, "hero ongoing"), new int?(this.GameController.Game.H));
				if (base.UseUnityCoroutines) {
					yield return base.GameController.StartCoroutine (destroyE);
				} else {
					base.GameController.ExhaustCoroutine (destroyE);
					yield return null;
				}
			} else {
				// Message saying you can't destroy an Ongoing card.
				IEnumerator message = this.GameController.SendMessageAction ("There are no Hero Ongoing cards in play for The Matriarch to destroy.", Priority.Low, base.GetCardSource (), null, false);
				if (base.UseUnityCoroutines) {
					yield return base.GameController.StartCoroutine (message);
				} else {
					base.GameController.ExhaustCoroutine (message);
					yield return null;
				}
				Log.Debug ("There are no Hero Ongoing cards in play for The Matriarch to destroy.");
			}
			//The Matriarch deals non-villain targets H - 2 sonic damage.
			IEnumerator dealDamageE = base.DealDamage (base.CharacterCard, (Card card) => !card.IsVillain, this.H - 2, DamageType.Sonic, false, false, null, null, null, false, null, null);
			// Damage is H - 2, so three heroes give 1 and five give 3; it runs whether or not
			// anything was destroyed.
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine (dealDamageE);
			} else {
				base.GameController.ExhaustCoroutine (dealDamageE);
				yield return null;
			}
		}
	}
}
