/*
 * An environment card that punishes power use and can be removed by a sacrifice. After any power
 * is used, this card deals toxic damage, scaled by H, to the character card of that power's turn
 * taker controller. At the end of its owner's turn, one active hero may be selected to discard
 * their whole hand. If one is chosen, the hand is discarded and then this card is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.RuinsOfAtlantis
{
	public class ToxicSeaweedCardController : CardController
	{
		public ToxicSeaweedCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			//Whenever a power is used, this card deals the character card of that power's owner {H - 1} toxic damage.
			this.AddTrigger<UsePowerAction>((UsePowerAction a) => true, new Func<UsePowerAction, IEnumerator>(this.DealDamageResponse), TriggerType.DealDamage, TriggerTiming.After);

			//At the end of the environment turn, a hero may be chosen to discard their hand.
			//If a hero discards that way, this card destroys itself.
			base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DiscardHandToDestroyResponse), new TriggerType[]
			{
				TriggerType.DiscardCard,
				TriggerType.DestroyCard
			});
		}

		public override IEnumerator Play()
		{
			yield return null;
		}

		private IEnumerator DealDamageResponse(UsePowerAction usePower)
        {
			// Example: with H at 4 the owner takes 3 toxic damage; with H at 1 the amount is 0.
			IEnumerator damage = this.DealDamage(Card, usePower.Power.TurnTakerController.CharacterCard, (GameController.Game.H - 1), DamageType.Toxic);
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(damage);
			}
			else
			{
				this.GameController.ExhaustCoroutine(damage);
				yield return null;
			}
			yield break;
		}

		private IEnumerator DiscardHandToDestroyResponse(PhaseChangeAction phaseChange)
		{
			List<SelectTurnTakerDecision> selectHero = new List<SelectTurnTakerDecision>();
			// Only heroes that are neither incapacitated nor out of the game can be picked, and
			// the result is stored in selectHero for the check below.
			IEnumerator selectTurnTakerE = this.SelectHeroTurnTaker(base.DecisionMaker, SelectionType.DiscardHand, selectHero, true, false, (TurnTaker turnTaker) => !turnTaker.ToHero().IsIncapacitatedOrOutOfGame);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(selectTurnTakerE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(selectTurnTakerE);
				yield return null;
			}

			// A declined or unfinished decision leaves hero null, so neither the discard nor the
			// self-destruction happens.
			TurnTaker hero = selectHero.Where((SelectTurnTakerDecision d) => d.Completed && d.SelectedTurnTaker != null).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if(hero != null)
            {
				IEnumerator e = this.DiscardHand(base.FindHeroTurnTakerController(hero.ToHero()), false, null);
				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(e);
				}
				else
				{
					this.GameController.ExhaustCoroutine(e);
					yield return null;
				}

				IEnumerator destroyE = this.DestroyCard(Card, false, null);
				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(destroyE);
				}
				else
				{
					this.GameController.ExhaustCoroutine(destroyE);
					yield return null;
				}
			}
		}
	}
}
