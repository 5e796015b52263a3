/*
 * This is a victim card that does nothing when played and, through its base class, also deals
 * damage when destroyed. At the start of each hero turn whose character card is not flipped, that
 * hero may discard three cards to move this card under the Safe House. The move also ends this
 * card's effects. At the start of its own turn taker's turn, every player draws two cards.
 */
using System;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using System.Collections.Generic;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
	public class PotentialSidekickCardController : VictimCardController
	{
		/// <summary>
		/// Passing true makes the base destroy response deal 2 psychic damage to hero characters
		/// before restoring HP.
		/// </summary>
		public PotentialSidekickCardController(Card card, TurnTakerController turnTakerController)
                    : base(card, turnTakerController, true)
        {
		}

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // Keeps the base class's when-destroyed trigger; without this call, destroying this
            // card would have no effect.
            base.AddTriggers();
            // Fires after the phase change into the start phase of any hero turn taker, but not
            // when that hero's character card is flipped.
            base.AddTrigger<PhaseChangeAction>((PhaseChangeAction p) => p.ToPhase.IsStart && p.ToPhase.TurnTaker.IsHero && !p.ToPhase.TurnTaker.CharacterCard.IsFlipped, new Func<PhaseChangeAction, IEnumerator>(this.DiscardToSaveVictimResponse),
				new TriggerType[]
				{
					TriggerType.DealDamage, 
					TriggerType.MoveCard
				}, 
				TriggerTiming.After, null, false, true, null);

            base.AddStartOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.EachPlayerDraws2CardsResponse), new TriggerType[]
			{
				TriggerType.DrawCard
			});
        }

        private IEnumerator DiscardToSaveVictimResponse(PhaseChangeAction phaseChange)
        {
            HeroTurnTakerController hero = base.GameController.FindHeroTurnTakerController(phaseChange.ToPhase.TurnTaker.ToHero());
            // A hero with fewer than three cards in hand can't pay the cost, so only a message is
            // sent and the card stays in play.
            if (hero.NumberOfCardsInHand >= 3)
            {
                List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                // The decisions are stored so that the next step can check whether the full cost
                // was actually paid.
                IEnumerator discardEnumerator = base.SelectAndDiscardCards(hero, new int? (3), true, null, storedResults, false, null, null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(discardEnumerator);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(discardEnumerator);
                    yield return null;
                }
                // The card is saved only if exactly three decisions completed with a chosen card
                // each. For example, if a hero stops after discarding two cards, the discards
                // stand but this card stays in play.
                if (storedResults.Count() == 3 && storedResults.All((SelectCardDecision d) => d.Completed && d.SelectedCard != null))
                {
                    // Moving the card also removes its triggers, so once it is under the Safe
                    // House it neither reacts to phase changes nor to being destroyed.
                    IEnumerator putUnderEnumerator = this.PutThisCardUnderSafeHouse();
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(putUnderEnumerator);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(putUnderEnumerator);
                        yield return null;
                    }
                }
            }
            else
            {
                IEnumerator messageEnumerator = base.SendMessage(hero.Name + " does not have enough cards in hand to discard for " + this.Card.Title + ".", Priority.Low, null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(messageEnumerator);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(messageEnumerator);
                    yield return null;
                }
            }
            yield break;
        }

        private IEnumerator EachPlayerDraws2CardsResponse(PhaseChangeAction action)
        {
            IEnumerable<HeroTurnTakerController> activeTurnTakers = base.FindActiveHeroTurnTakerControllers();
            // With only one active hero, a message naming that hero is sent before the draw. The
            // draw itself happens for every player in either case.
            if (activeTurnTakers.Count() == 1)
            {
                HeroTurnTakerController hero = activeTurnTakers.First<HeroTurnTakerController>();
                IEnumerator messageEnumerator = base.SendMessage("Potential Sidekick causes " + hero.Name + " to draw 2 cards.", Priority.Low, null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(messageEnumerator);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(messageEnumerator);
                    yield return null;
                }
            }
            IEnumerator drawEnumerator = base.EachPlayerDrawsCards((HeroTurnTaker tt) => true, 2, null, false, false, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(drawEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(drawEnumerator);
                yield return null;
            }
            yield break;
        }
    }
}
