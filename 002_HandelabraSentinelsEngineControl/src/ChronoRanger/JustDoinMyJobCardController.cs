/*
 * One-shot that lets every player discard up to one card, then has this hero draw one card per
 * discard, or posts a message when nobody discarded; the inherited Play then adds the projectile
 * shot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class JustDoinMyJobCardController : ChronoRangerOneShotCardController
    {
        public JustDoinMyJobCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override IEnumerator ChronoRangerOneShotPlay()
        {
            // Each player may discard 1 card.
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();

            // Each player's discard choice lands in storedResults so the count below can see it.
            IEnumerator e = EachPlayerDiscardsCards(0, 1, storedResults, true);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }

            // Draw a card for each card discarded.
            int X = storedResults.Where(d => d.Completed && d.SelectedCard != null).Count();

            // Only decisions that completed with a card selected count: with four players where
            // two discard, X is 2 and this hero draws 2 cards, not each discarding player.
            if (X > 0)
            {
                e = DrawCards(HeroTurnTakerController, X);
            }
            else
            {
                e = SendMessage("No cards were discarded, so no cards will be drawn.");
            }

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }
    }
}
