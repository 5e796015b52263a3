/*
 * Defines Isis as a god card. On the front side, a card with either the elements or the ankh
 * keyword entering the villain trash makes Isis deal infernal damage to the target chosen by most
 * cards in play. On the flipped side, at the start of the villain turn each active hero discards
 * the top H cards of its deck.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class IsisCardController : EnneadGodCharacterCardController
    {
        public IsisCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Both keywords share one action and one index, so an ankh card and an elements card
            // trashed in the same turn fire it only once between them.
            AddSymbolAction((s => s == Elements || s == Ankh), () => DealDamageToMostCardsInPlay(Card, 1, c => true, 2, DamageType.Infernal), new TriggerType[] { TriggerType.DealDamage, TriggerType.EnneadAnhkEffect, TriggerType.EnneadElementsEffect});
        }

        protected override ITrigger AddIncapacitatedTrigger()
        {
            return AddStartOfTurnTrigger(TurnTaker, SelectTurnTakersAndDoActionResponse, TriggerType.MoveCard);
        }

        private IEnumerator SelectTurnTakersAndDoActionResponse(PhaseChangeAction p)
        {
            IEnumerator messageRoutine = base.SendMessage("Isis discards the top " + this.H + " cards of each hero deck.");
            // Each selected hero discards H cards from its deck; if H is 4, every active hero
            // loses its top 4 cards.
            IEnumerator selectRoutine = base.SelectTurnTakersAndDoAction(DecisionMaker, new LinqTurnTakerCriteria((TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame, "heroes with cards in their deck"), SelectionType.DiscardFromDeck, (TurnTaker tt) => DiscardCardsFromTopOfDeck(FindHeroTurnTakerController(tt.ToHero()), this.H, false, null, false, TurnTaker), null, false, null, null, true);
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
    }
}
