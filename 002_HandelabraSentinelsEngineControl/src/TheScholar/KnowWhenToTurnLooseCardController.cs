/*
 * Implements a card that discards the hero's whole hand, then has the hero's character card deal
 * lightning damage to one selected target. The damage equals the number of cards actually
 * discarded. The discard coroutine fills storedResults, and the list is read only after that
 * coroutine has finished, so these two steps must stay in this order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
    public class KnowWhenToTurnLooseCardController : CardController
    {
        // Discard your hand, then select a target and deal it X lightning damage, where X is the number of cards discarded.

        public KnowWhenToTurnLooseCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The preview leaves out this card itself, since it is the card being played.
            this.SpecialStringMaker.ShowNumberOfCards(new LinqCardCriteria((Card c) => c.Location == this.HeroTurnTaker.Hand && c != this.Card, "in " + this.HeroTurnTaker.Hand.GetFriendlyName() + " other than this card", false, true));
        }

        public override IEnumerator Play()
        {
            // Filled by DiscardHand with the cards it discards; its size becomes X.
            var storedResults = new List<Card>();
            IEnumerator coroutine = base.DiscardHand(this.HeroTurnTakerController, false, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Counts the cards actually discarded, not the hand size beforehand: a hand of 4 fully
            // discarded gives X = 4, and an empty hand gives X = 0.
            int X = storedResults.Count();

            // Reuses the coroutine variable once the discard step has fully run.
            coroutine = this.SelectTargetAndDealDamage(this.CharacterCard, X, DamageType.Lightning);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            yield break;
        }
    }
}
