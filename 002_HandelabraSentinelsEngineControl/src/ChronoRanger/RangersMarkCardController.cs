/*
 * One-shot that has the decision maker search for one bounty card; the inherited Play then follows
 * with the 1 projectile damage shot.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class RangersMarkCardController : ChronoRangerOneShotCardController
    {
        public RangersMarkCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override IEnumerator ChronoRangerOneShotPlay()
        {
            // Search for a bounty card.
            IEnumerator e = SearchForCards(DecisionMaker, false, true, 1, 1, new LinqCardCriteria(c => c.IsBounty, "bounty"));

            // The search finishes here before the base class's damage step starts.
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
