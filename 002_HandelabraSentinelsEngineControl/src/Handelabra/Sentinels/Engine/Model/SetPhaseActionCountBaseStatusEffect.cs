/*
 * Holds a card-count criteria on a phase-change status effect and renders the effect as a sentence
 * for display. ToString takes the verb phrase from whichever phase criteria has a phase and the
 * subject from whichever has a turn taker. It phrases the count through the criteria's own text,
 * and returns an empty string when neither criteria has a turn taker.
 */
using System;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class SetPhaseActionCountBaseStatusEffect : PhaseChangeStatusEffect
    {
        public SetPhaseActionCountBaseStatusEffect() : base()
        {
            // The criteria starts out non-null, so ToString can read its OwnedBy without a null
            // check.
            this.AmountBasedOnNumberOfMatchingCardsCriteria = new CardCriteria();
        }

        public CardCriteria AmountBasedOnNumberOfMatchingCardsCriteria { get; set; }
     
        public override string ToString()
        {
            string phaseAction = "do as many actions";

            if (TurnPhaseCriteria.Phase.HasValue || ToTurnPhaseCriteria.Phase.HasValue)
            {
                Phase? phaseType = null;

                // The phase from TurnPhaseCriteria takes precedence over ToTurnPhaseCriteria; any
                // phase other than play, power or draw keeps the generic "do as many actions"
                // wording.
                if (TurnPhaseCriteria.Phase != null)
                {
                    phaseType = TurnPhaseCriteria.Phase.Value;
                }
                else
                {
                    phaseType = ToTurnPhaseCriteria.Phase.Value;
                }

                if (phaseType == Phase.PlayCard)
                {
                    phaseAction = "play as many cards";
                }
                else if (phaseType == Phase.UsePower)
                {
                    phaseAction = "use as many powers";
                }
                else if (phaseType == Phase.DrawCard)
                {
                    phaseAction = "draw as many cards";
                }
            }

            if (this.TurnPhaseCriteria.TurnTaker != null || ToTurnPhaseCriteria.TurnTaker != null)
            {
                string pluralVerb = "there are";
                TurnTaker turnTaker = null;

                if (TurnPhaseCriteria.TurnTaker != null)
                {
                    turnTaker = TurnPhaseCriteria.TurnTaker;
                }
                else
                {
                    turnTaker = ToTurnPhaseCriteria.TurnTaker;
                }

                // With no owner set the count reads "there are"; when the owner is the subject it
                // reads "they have", otherwise it reads the owner's text followed by "has".
                if (AmountBasedOnNumberOfMatchingCardsCriteria.OwnedBy != null)
                {
                    if (AmountBasedOnNumberOfMatchingCardsCriteria.OwnedBy == turnTaker)
                    {
                        pluralVerb = "they have";
                    }
                    else
                    {
                        pluralVerb = string.Format("{0} has", AmountBasedOnNumberOfMatchingCardsCriteria.OwnedBy);
                    }
                }

                string thisTurn = string.Empty;
                if (ToTurnPhaseExpiryCriteria.NotTurnTaker == turnTaker)
                {
                    thisTurn = " this turn";
                }

                // For example, a play-card phase, an owner equal to the subject and an expiry
                // NotTurnTaker equal to the subject give "<name> may play as many cards this turn
                // as they have <criteria>."
                string message = string.Format("{0} may {1}{2} as {3} {4}.", turnTaker.Name, phaseAction, thisTurn, pluralVerb,
                    this.AmountBasedOnNumberOfMatchingCardsCriteria.ToString());

                return message;
            }

            return string.Empty;
        }
    }
}
