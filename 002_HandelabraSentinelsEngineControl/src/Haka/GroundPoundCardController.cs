/*
 * Stops non-hero cards from dealing damage, and destroys itself at the start of its turn taker's
 * turn. Playing it asks for an optional discard of two cards. Unless two cards were actually
 * discarded, the card destroys itself right away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class GroundPoundCardController : CardController
    {
        public GroundPoundCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The predicate tests the card, so villain and environment cards are both blocked.
            AddCannotDealDamageTrigger((Card card) => !card.IsHero);
            // Because of this trigger, the protection lasts only until the turn taker's next turn
            // starts.
            AddStartOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }

        public override IEnumerator Play()
        {
            List<SelectCardDecision> decision = null;
            // With an empty hand no decision list is made. decision stays null, and the card is
            // destroyed below.
            if (HeroTurnTaker.Hand.HasCards)
            {
                decision = new List<SelectCardDecision>();
                IEnumerator discardE = SelectAndDiscardCards(HeroTurnTakerController, 2, optional: true, storedResults: decision);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(discardE);
                }
                else
                {
                    GameController.ExhaustCoroutine(discardE);
                    yield return null;
                }
            }
            // The card stays only if there are exactly two decisions and each one has a selected
            // card. For example, one discard followed by a decision with no selected card destroys
            // the card.
            if (decision == null || decision.Count() != 2 || decision.Any((SelectCardDecision d) => d.SelectedCard == null))
            {
                IEnumerator destroyE = DestroyCard(this.Card);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroyE);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroyE);
                    yield return null;
                }
            }
        }
    }
}
