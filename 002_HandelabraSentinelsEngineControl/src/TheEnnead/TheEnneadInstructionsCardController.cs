/*
 * Drives the villain turn taker's instructions card and ends the game once no villain target is
 * left in play, on either side. On the front side, at the start of the villain turn the card flips
 * when nothing is under the shrine. In advanced games, while cards remain under the shrine, the
 * top one enters play instead. On the flipped side, villain cards gain HP at the end of each
 * villain turn, and in advanced games villain targets deal 1 more damage.
 */
using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class TheEnneadInstructionsCardController : VillainCharacterCardController
    {
		public TheEnneadInstructionsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
			// Shows players a live count of villain targets.
			base.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsVillain && c.IsTarget, "villain target", true, false));
		}

        public override void AddDependentSpecialStrings()
        {
            // The shrine is found by its identifier; if it is absent, no shrine count is shown.
            Card sotE = TurnTaker.FindCard("TheShrineOfTheEnnead");
            if (sotE != null)
            {
                SpecialString specialString = SpecialStringMaker.ShowNumberOfCardsUnderCard(sotE);
                // The count under the shrine is shown only while this card is face up.
                specialString.Condition = new Func<bool>(() => !Card.IsFlipped);
            }
        }

        public override void AddSideTriggers()
        {
            // Checked after every game action: when no villain target is in play (cards under
            // other cards don't count), the game ends in defeat.
            base.AddSideTrigger(AddTrigger<GameAction>((GameAction g) => base.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsVillain && c.IsTarget).Count() == 0, (GameAction g) => DefeatedResponse(), new TriggerType[] { TriggerType.GameOver, TriggerType.Hidden }, TriggerTiming.After));
            if (!base.Card.IsFlipped)
            {
                // Flips only when the shrine has no cards under it.
                base.AddSideTrigger(AddStartOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => base.FlipCard(this), TriggerType.FlipCard, (PhaseChangeAction p) => base.FindCard("TheShrineOfTheEnnead").UnderLocation.Cards.Count() == 0));
                if (GameController.Game.IsAdvanced)
                {
                    // This condition needs at least one card under the shrine and the flip needs
                    // none, so at a given moment only one of them holds.
                    base.AddSideTrigger(AddStartOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => base.MoveIntoPlay(this.TurnTakerController, base.FindCard("TheShrineOfTheEnnead").UnderLocation.TopCard, base.TurnTaker), TriggerType.MoveCard, (PhaseChangeAction p) => base.FindCard("TheShrineOfTheEnnead").UnderLocation.Cards.Count() > 0));
                }
            }
            else
            {
                // Each villain card gains H minus 2 HP; if H is 5, that is 3 HP.
                base.AddSideTrigger(base.AddEndOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => base.GainHP(base.DecisionMaker, (Card c) => c.IsVillain, this.H - 2, null, false, null, null), TriggerType.GainHP, null));
                if (GameController.Game.IsAdvanced)
                {
                    // Adds 1 to damage whose source is a villain target.
                    base.AddSideTrigger(AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsVillain && dd.DamageSource.IsTarget, 1, false, null));
                }
            }
        }

        public override bool IsCardIndestructible(Card card)
        {
            // Only this card is protected; other villain cards are not.
            return card == base.Card;
        }
    }
}
