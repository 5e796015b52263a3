/*
 * Defines Geb as a god card. On the front side, each turn the first elements-keyword card put into
 * the villain trash makes Geb deal melee damage to the highest-HP non-villain targets. On the
 * flipped side, at the start of the villain turn a message is shown, and each hero that is still
 * active and has cards in its deck moves its top card to the bottom. A hero whose deck has only
 * one card gets a message instead, since top and bottom are the same card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class GebCardController : EnneadGodCharacterCardController
    {
        public GebCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // The criteria match only the elements keyword; the damage goes only to cards that are
            // not villain.
            AddSymbolAction((s => s == Elements), () => DealDamageToHighestHP(Card, 1, c => !c.IsVillain, 2, DamageType.Melee, false, false, null, 2), TriggerType.DealDamage, TriggerType.EnneadElementsEffect);
        }

        protected override ITrigger AddIncapacitatedTrigger()
        {
            return AddStartOfTurnTrigger(TurnTaker, SelectTurnTakersAndDoActionResponse, TriggerType.MoveCard);
        }

        private IEnumerator SelectTurnTakersAndDoActionResponse(PhaseChangeAction p)
        {
            IEnumerator messageRoutine = base.SendMessage("Geb causes each hero to put the top card of their deck on the bottom of their deck.");
            // The criteria skip heroes that are incapacitated, out of the game or that have an
            // empty deck, so MoveCardFromTopToBottom always gets at least one card.
            IEnumerator selectRoutine = base.SelectTurnTakersAndDoAction(DecisionMaker, new LinqTurnTakerCriteria((TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame && tt.Deck.Cards.Count() > 0, "heroes with cards in their deck"), SelectionType.MoveCardOnBottomOfDeck, new Func<TurnTaker, IEnumerator>(MoveCardFromTopToBottom), null, false, null, null, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(messageRoutine);
                yield return base.GameController.StartCoroutine(selectRoutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(messageRoutine);
                base.GameController.ExhaustCoroutine(selectRoutine);
                yield return null;
            }
        }

        private IEnumerator MoveCardFromTopToBottom(TurnTaker tt)
        {
            IEnumerator coroutine;
            // With one card the move would change nothing, so only a message is sent.
            if(tt.Deck.Cards.Count() == 1)
            {
                coroutine = base.SendMessage(tt.Name + " only has 1 card in their deck.");
            }
            else
            {
                // Moves the top card back into the same deck, at the bottom, matching the
                // selection type MoveCardOnBottomOfDeck.
                coroutine = base.MoveCard(tt.Deck.TopCard, tt.Deck, true, false, false, true, (TurnTaker.IsVillain || TurnTaker.IsEnvironment), null, null, null);
            }
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
