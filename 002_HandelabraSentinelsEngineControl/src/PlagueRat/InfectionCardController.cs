/*
 * Infection card that attaches itself to an uninfected active hero character and then damages that
 * hero at the start of each of its turns. If every active hero is already infected, it discards
 * itself and plays the top card of the villain deck instead.
 */
using System;
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
    public class InfectionCardController : CardController
    {
        public InfectionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // The displayed text only appears while the card sits next to another card, because
            // the title is read from that card.
            SpecialStringMaker.ShowSpecialString(() => this.Card.Location.OwnerCard.Title + " is infected.",
                                                null,
                                                () => new Card[] { this.Card.Location.OwnerCard })
                              .Condition = () => this.Card.Location.IsNextToCard;

            AllowAddingTriggersBeforePlay = false;
        }

        public override IEnumerator Play()
        {
            // Eligible cards are hero character cards that are not yet infected and whose owner is
            // neither incapacitated nor out of the game.
            Func<Card, bool> notInfected = (c) => c.IsHero && c.IsCharacter && !c.Owner.ToHero().IsIncapacitatedOrOutOfGame && !c.IsInfected;
            
            if (FindCardsWhere(notInfected).ToList().Count == 0)
            {
                //move to the villain trash and play the top card of the villain deck
                IEnumerator message = SendMessage("All active heroes are already infected! Moving this card to the villain trash and playing the top card of the villain deck...", Priority.High);

                IEnumerator topVillainPlay = PlayTheTopCardOfTheVillainDeckResponse(null);

                // This move runs after the message and the villain play, so the card is trashed
                // last.
                IEnumerator discard = MoveCard(Card, TurnTaker.Trash, false, false, false, true, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                    yield return GameController.StartCoroutine(topVillainPlay);
                    yield return GameController.StartCoroutine(discard);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    GameController.ExhaustCoroutine(topVillainPlay);
                    GameController.ExhaustCoroutine(discard);
                }
            }
            else
            {
                IEnumerator coroutine = SelectCardAndMoveThisCardNextToIt(notInfected);

                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                }

                // Because triggers are not added before play, the trigger is registered here once
                // the card has been placed, so its location's owner is the chosen hero.
                AddTriggers();
            }
        }

        public override void AddTriggers()
        {
            // Fires at the start of the turn of whoever owns this card's current location; that
            // hero's character then deals itself 1 toxic damage.
            AddTrigger<PhaseChangeAction>((p) => p.ToPhase.IsStart && Card.Location.OwnerTurnTaker == p.ToPhase.TurnTaker, (p) => DealDamage(p.ToPhase.TurnTaker.CharacterCard, p.ToPhase.TurnTaker.CharacterCard, 1, DamageType.Toxic, true, false), TriggerType.DealDamage, TriggerTiming.After);
        }
    }
}
