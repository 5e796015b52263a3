/*
 * When played, the player may choose a hero turn taker whose character card is not flipped and
 * whose deck is not empty. That player's top card is revealed. A one-shot is played by that
 * player. Any other card goes to their trash, and then this card deals their hero character 2
 * Psychic damage. Play only drives the selection. The engine calls RevealCardAndDoSomething for
 * each chosen turn taker. A separate end-of-turn trigger destroys the card at the end of its own
 * turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord

{
    public class GhostlyImagesCardController : CardController
    {

        public GhostlyImagesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }
        public override IEnumerator Play()
        {

            //•	One player may reveal the top card of their deck. A one-shot is played; any other card is discarded and this card deals their hero 2 Psychic damage.
            IEnumerator selectCoroutine = this.SelectTurnTakersAndDoAction(this.DecisionMaker, new LinqTurnTakerCriteria((TurnTaker tt) => tt.IsHero && !tt.CharacterCard.IsFlipped && tt.Deck.Cards.Count() > 0, "players with cards in their deck"),
            SelectionType.RevealCardsFromDeck, RevealCardAndDoSomething, null);
            // Each sub-coroutine here is either started and awaited under Unity, or run to
            // completion by ExhaustCoroutine, followed by one yielded null so that the method
            // still yields.
            if (base.UseUnityCoroutines)
            {

                yield return GameController.StartCoroutine(selectCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(selectCoroutine);
                yield return null;
            }
            yield return null;
            yield break;
        }

        /// <summary>
        /// Called once for each turn taker chosen in Play. It reveals one card and branches on
        /// whether that card is a one-shot.
        /// </summary>
        IEnumerator RevealCardAndDoSomething(TurnTaker tt)
        {
            var storedResults = new List<Card>();
            // storedResults receives the revealed card so that the branch below can read it.
            IEnumerator coroutine = this.RevealCards(tt.Deck, 1, storedResults, false, RevealedCardDisplay.Message);
            if (base.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }


            // If the reveal produced no card, FirstOrDefault returns null and nothing further
            // happens.
            Card cardToProcess = storedResults.FirstOrDefault<Card>();
            if (cardToProcess != null)
            {
                if (cardToProcess.IsOneShot)
                {
                    // The one-shot is played through the chosen player's own controller, found
                    // from tt, with this card as the card source.
                    IEnumerator coroutine2 = this.GameController.PlayCard(this.GameController.FindTurnTakerController(tt), cardToProcess, true, null, false, GetCardSource(), TurnTaker);
                    if (base.UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine2);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine2);
                        yield return null;
                    }
                }
                else
                {
                    // A card that is not a one-shot goes to the chosen player's trash before any
                    // damage is dealt, so the discard always comes first.
                    IEnumerator coroutine1 = base.MoveCard(cardToProcess, tt.Trash, false, false, false, true, false, null, TurnTaker);
                    if (base.UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine1);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine1);
                        yield return null;
                    }



                    // The 2 Psychic damage goes to that player's hero character card specifically,
                    // not to any other target they control.
                    IEnumerator coroutine3 = DealDamage(Card, tt.CharacterCard, 2, DamageType.Psychic);
                    if (base.UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine3);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine3);
                        yield return null;
                    }


                }
            }
            yield return null;
            yield break;
        }






        /// <summary>
        /// This card stays in play only until the end of its own turn, when this trigger destroys
        /// it.
        /// </summary>
        public override void AddTriggers()
        {

            //At the end of this card’s turn it is destroyed.
            AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => base.DestroyThisCardResponse(p), TriggerType.DestroyCard);



        }
    }
}
