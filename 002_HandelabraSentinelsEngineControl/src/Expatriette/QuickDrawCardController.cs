/*
 * When played, lets the hero search for a card whose identifier is Pride or Prejudice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class QuickDrawCardController : CardController
    {
        public QuickDrawCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // The display text shows where Pride and Prejudice currently are among the deck, the
            // trash and the play area.
            SpecialStringMaker.ShowLocationOfCards(new LinqCardCriteria((Card c) => c.Identifier == "Pride" || c.Identifier == "Prejudice", (Func<string>)null, true), 
                () => new Location[] { TurnTaker.Deck, TurnTaker.Trash, TurnTaker.PlayArea }, true);
        }

        public override IEnumerator Play()
        {
            // The same identifier test drives both the display text and the search. Adding another
            // gun name therefore means changing both criteria.
            IEnumerator coroutine = SearchForCards(HeroTurnTakerController, true, true, 1, 1, 
                new LinqCardCriteria((Card c) => c.Identifier == "Pride" || c.Identifier == "Prejudice", "named \"Pride\" or \"Prejudice\"", false, true), 
                true);

            if (UseUnityCoroutines)
                yield return GameController.StartCoroutine(coroutine);
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}
