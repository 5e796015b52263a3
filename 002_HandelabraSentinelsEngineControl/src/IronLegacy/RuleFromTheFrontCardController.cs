/*
 * Resolves a villain card in two ordered steps: its character card deals melee damage to every
 * non-villain target, then each active hero chooses one of two costs. The damage equals H - 1, so
 * with H = 3 each non-villain target takes 2. Both steps run through the usual switch between a
 * Unity-started coroutine and synchronous exhaustion.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class RuleFromTheFrontCardController : CardController
	{
		public RuleFromTheFrontCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// The criteria is !c.IsVillain, so hero targets and any other non-villain targets are
			// hit too.
			IEnumerator coroutine = this.DealDamage(this.CharacterCard, (Card c) => !c.IsVillain, this.H - 1, DamageType.Melee, false, false, (List<DealDamageAction>)null, (IEnumerable<DealDamageAction>)null, (Func<DealDamageAction, IEnumerator>)null, false, (TargetInfo)null, (TargetInfo)null);
			
			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine((IEnumerator)coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine((IEnumerator)coroutine);
				yield return (object)null;
			}
			
			// The choices are built per hero controller. Discarding 2 is enabled only with at
			// least 2 cards in hand. Destroying 1 is enabled only when the hero owns a
			// non-character card in play. The destroy criteria leaves out the hero's character
			// card and all character cards, so an ordinary owned card is the only thing that can
			// be removed.
			Func<HeroTurnTakerController, IEnumerable<Function>> function = (Func<HeroTurnTakerController, IEnumerable<Function>>)(httc => new Function[2]
			{
				new Function(httc, "Discard 2 cards.", SelectionType.DiscardCard, (Func<IEnumerator>)(() => this.SelectAndDiscardCards(httc, new int?(2), false, (int?)null, (List<SelectCardDecision>)null, false, (GameAction)null, (Func<string>)null, (LinqCardCriteria)null)), new bool?(httc.HeroTurnTaker.Hand.Cards.Count<Card>() >= 2), httc.Name + " does not have at least 1 destroyable card in play, and therefore must discard 2 cards."),
				new Function(httc, "Destroy 1 card.", SelectionType.DestroyCard, (Func<IEnumerator>)(() => this.SelectAndDestroyCards(httc, new LinqCardCriteria((Func<Card, bool>)(c => c != httc.CharacterCard && c.Owner == httc.TurnTaker && !c.IsCharacter), "owned by " + httc.Name, false, true), new int?(1), false, (int?)null, (Func<int>)null, (List<DestroyCardAction>)null)), new bool?(this.FindCardsWhere((Func<Card, bool>)(c => c.IsInPlay && !c.IsCharacter && c.Owner == httc.HeroTurnTaker)).Count<Card>() >= 1), httc.Name + " does not have at least 2 cards in hand, and therefore must destroy 1 of their cards.")
			});
			
			// Incapacitated or out-of-game heroes are skipped. The extra callback supplies the
			// message for a hero with neither option available.
			coroutine = this.EachPlayerSelectsFunction((Func<HeroTurnTakerController, bool>)(httc => !httc.IsIncapacitatedOrOutOfGame), function, false, (List<SelectFunctionDecision>)null, (Func<HeroTurnTakerController, string>)(httc => httc.Name + " does not have any cards that they can discard nor destroy."), new int?(), true);
			
			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine((IEnumerator)coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine((IEnumerator)coroutine);
				yield return (object)null;
			}
		}
	}
}
