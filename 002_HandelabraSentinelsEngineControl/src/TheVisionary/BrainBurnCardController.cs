/*
 * Resolves a one-shot card that returns the villain trash to the villain deck. It then deals the
 * character card psychic damage to itself equal to the number of cards that left the trash. A
 * status string shows the villain trash size. An empty trash produces a message and zero damage
 * rather than stopping the play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
    public class BrainBurnCardController : CardController
    {
        public BrainBurnCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            TurnTaker villain = this.GameController.FindVillainTurnTakerController().TurnTaker;
            this.SpecialStringMaker.ShowNumberOfCardsAtLocation(villain.Trash, new LinqCardCriteria((Card c) => true, null, true, false), null);
        }

        public override IEnumerator Play()
        {
            TurnTaker villain = this.GameController.FindVillainTurnTakerController().TurnTaker;
            // This branch does not return, so an empty trash still reaches the damage step with X
            // = 0.
            if (villain.Trash.Cards.Count() == 0)
            {
                IEnumerator message = this.GameController.SendMessageAction(villain.Name + " does not have any cards in their trash to move.", Priority.High, this.GetCardSource(), null, false);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(message);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(message);
                }
                Log.Debug(villain.Name + " does not have any cards in their trash to move.");
            }

            List <Card> cardsMoved = new List<Card>();
            if (villain.Trash.Cards.Count() > 0)
            {
                // Trash cards are passed in reverse of their listed order, and each card moved is
                // collected in cardsMoved for the count below.
                IEnumerator moveCardsE = this.BulkMoveCards(villain.Trash.Cards.Reverse<Card>(), villain.Deck, true, cardsMoved, false);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(moveCardsE);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(moveCardsE);
                }
            }
            // Only collected cards that are no longer in the trash are counted. Example: a trash
            // of 4 that all moves gives X = 4 and 4 psychic damage; a card that stays behind is
            // not counted.
            int X = cardsMoved.Where(c => c.Location != villain.Trash).Count();

            // The character card is both the source and the target of the damage.
            IEnumerator dealDamageE = this.DealDamage(this.CharacterCard, this.CharacterCard, X, DamageType.Psychic, false, false, false, null, null, null);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(dealDamageE);
            }
        }

        private int GetNumberOfCardsInTheVillainTrash()
        {
            return this.GameController.FindVillainTurnTakerController().TurnTaker.Trash.Cards.Count<Card>();
        }
    }
}
