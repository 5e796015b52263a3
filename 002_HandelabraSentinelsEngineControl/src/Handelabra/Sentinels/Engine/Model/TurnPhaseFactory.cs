namespace Handelabra.Sentinels.Engine.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Builds each turn taker's list of phases in turn order, always starting with Start and ending
    /// with End.
    /// </summary>
    public static class TurnPhaseFactory
    {
        #region Methods (1)

        // Public Methods (1) 

        public static IEnumerable<TurnPhase> CreateInstances(Game game, TurnTaker turnTaker)
        {
            //if we need to, we can override the turn phases for paritcular characters
            List<TurnPhase> turnPhases = new List<TurnPhase>();
            //all turn takers have a start phase
            turnPhases.Add(new TurnPhase(turnTaker, Phase.Start));
            //only hero turn takers have extra phases
            if (turnTaker is HeroTurnTaker)
            {
                HeroTurnTaker hero = (HeroTurnTaker)turnTaker;
                //incapacitated hero
                if (hero.IsIncapacitatedOrOutOfGame)
                {
                    // An incapacitated or out-of-game hero gets a single incapacitated-ability
                    // phase in place of play, power and draw.
                    turnPhases.Add(new TurnPhase(turnTaker, Phase.UseIncapacitatedAbility));
                }
                else
                {
                    // Active heroes play, then use a power, then draw, in this order.
                    turnPhases.Add(new TurnPhase(turnTaker, Phase.PlayCard));
                    turnPhases.Add(new TurnPhase(turnTaker, Phase.UsePower));
                    turnPhases.Add(new TurnPhase(turnTaker, Phase.DrawCard));
                }
            } 
            else {
                // Non-hero turn takers only play a card between Start and End.
                turnPhases.Add(new TurnPhase(turnTaker, Phase.PlayCard));
            }
            //all turn takers have an end phase
            turnPhases.Add(new TurnPhase(turnTaker, Phase.End));
            return turnPhases;
        }

        #endregion Methods
    }
}
