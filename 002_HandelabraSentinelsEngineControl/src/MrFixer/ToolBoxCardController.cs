/*
 * A card that draws two cards when played and, at the start of its owner's turn, announces and
 * moves itself back to the owner's hand, so it can be played again for more draws. The
 * start-of-turn trigger from AddTriggers calls ReturnToHandResponse, which builds the message and
 * move enumerators and runs them in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class ToolBoxCardController : CardController
    {
        public ToolBoxCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }
        
        public override IEnumerator Play()
        {
            // The two cards are drawn by this card's own hero, not a chosen one.
            IEnumerator drawEnumerator = base.DrawCards(this.HeroTurnTakerController, 2, false, false, null, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(drawEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(drawEnumerator);
                yield return null;
            }
            yield return null;
            yield break;
        }

        public override void AddTriggers()
        {
            // At the start of your turn, return this card to your hand.
            base.AddStartOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.ReturnToHandResponse), TriggerType.MoveCard);
        }

        /// <summary>
        /// Response for the start-of-turn trigger; the phase-change argument is not used.
        /// </summary>
        private IEnumerator ReturnToHandResponse(PhaseChangeAction action)
        {
            IEnumerator messageEnumerator = base.SendMessage(Card.Title + " returns itself to " + TurnTaker.Name + "'s hand.", Priority.Low, null, true);
            // The destination is the hand of this card's hero turn taker, which is its owner.
            IEnumerator moveEnumerator = base.MoveCard(base.Card, base.HeroTurnTaker.Hand, false, false, false, true);
            // In both branches the message runs before the move, so the announcement comes first.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(messageEnumerator);
                yield return base.GameController.StartCoroutine(moveEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(messageEnumerator);
                base.GameController.ExhaustCoroutine(moveEnumerator);
                yield return null;
            }
            yield break;
        }
	}
}
