/*
 * At the end of its owner's turn, relics regain 1 HP. When this card is destroyed, it plays up to
 * H - 1 relics from its owner's trash, but only for the first destruction this turn of a card with
 * this identifier. That once-per-turn rule rests on a per-turn card property, which the status
 * text also reads.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
    public class RelicSpiritCardController : CardController
    {
        public RelicSpiritCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // ADDITIONAL COUNTER
            SpecialStringMaker.ShowNumberOfCardsAtLocation((TurnTaker.Trash), new LinqCardCriteria((c) => c.IsRelic, "relic"));

            // DESTROYED THIS TURN
            var summonedLeavesPlayString = SpecialStringMaker.ShowIfElseSpecialString(() => HasBeenSetToTrueThisTurn(FirstTimeDestroyed, c => c.Card.Identifier == this.Card.Identifier), () => { return "A " + Card.Title + " has already been destroyed this turn."; }, () => { return "A " + Card.Title + " has not yet been destroyed this turn."; });
            // The "destroyed this turn" line is shown only while this card is in play and not
            // under another card.
            summonedLeavesPlayString.Condition = () => this.Card.IsInPlayAndNotUnderCard;

        }
        /// <summary>
        /// The key for the per-turn flag. Because it is checked across every card with this
        /// identifier, destroying any copy uses up the turn's relic play for all copies.
        /// </summary>
        private const string FirstTimeDestroyed = "FirstTimeDestroyedThisTurn";
        public override void AddTriggers()
        {
            // Gain hp
            AddEndOfTurnTrigger(TurnTaker, p => this.GainHP(this.DecisionMaker,(c => c.IsRelic),1), TriggerType.GainHP);

            // When first destroyed this turn, play up to H - 1 relics from the trash.
            AddAfterDestroyedAction(MoveRelicsResponse);
        }

        private IEnumerator MoveRelicsResponse()
        {
            // The flag is set before the play starts. A second copy destroyed later in the same
            // turn then finds it already true and does nothing.
            if(!HasBeenSetToTrueThisTurn(FirstTimeDestroyed, c => c.Card.Identifier == this.Card.Identifier))
            {
                SetCardPropertyToTrueIfRealAction(FirstTimeDestroyed);
                // With H of 4, up to 3 relics come out of the trash. With H of 1 the limit is 0.
                IEnumerator putIntoPlay = PlayCardsFromLocation((TurnTaker.Trash), new LinqCardCriteria((c) => c.IsRelic, "relic"), true, true, (H - 1));
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(putIntoPlay);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(putIntoPlay);
                }

            }
        }
    }
}
