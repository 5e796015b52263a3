/*
 * Gives Haka's card controllers a shared base that shows how many cards are in Haka's hand, plus a
 * coroutine that draws two cards and then has the player discard. Each step is either handed to
 * the Unity coroutine scheduler or run to completion at once, depending on UseUnityCoroutines.
 * Callers pass in a list that receives how many cards were discarded.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public abstract class HakaOfBaseCardController : CardController
    {
        public HakaOfBaseCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            //Show number of cards in Haka's hand
            SpecialStringMaker.ShowNumberOfCardsAtLocation(HeroTurnTaker.Hand);
        }

        /// <summary>
        /// After the draw, adds one entry to storedResults only if the hand is not empty; on an
        /// empty hand it adds nothing, so callers must allow for an empty list.
        /// </summary>
        protected IEnumerator DrawTwoCardsAndDiscardOneOrMoreCards(List<int> storedResults)
        {
            //Draw 2 cards
            IEnumerator drawE = DrawCards(HeroTurnTakerController, 2, false, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(drawE);
            }
            else
            {
                // Runs the draw to completion before the discard step checks the hand.
                base.GameController.ExhaustCoroutine(drawE);
                yield return null;
            }

            //Discard cards
            if (HeroTurnTakerController.HasCardsInHand)
            {
                // Collects the selections made during the discard, so they can be counted
                // afterwards.
                List<SelectCardDecision> decisions = new List<SelectCardDecision>();
                IEnumerator discardE = SelectAndDiscardCards(HeroTurnTakerController, null, false, 1, decisions);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(discardE);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(discardE);
                    yield return null;
                }

                // Counts only decisions that picked a card; for example, three decisions with one
                // left empty store 2.
                storedResults.Add(decisions.Where(decision => decision.SelectedCard != null).Count());
            }
            else
            {
                // Tells the player why no discard happened instead of skipping the step silently.
                IEnumerator message = GameController.SendMessageAction("Haka has no cards in his hand to discard.", Priority.High, GetCardSource());
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug(LogName.MegaComputer, "Haka has no cards in his hand to discard.");
            }
        }
    }
}
