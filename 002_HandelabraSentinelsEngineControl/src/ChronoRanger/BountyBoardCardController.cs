/*
 * Moves every bounty card in this hero's trash into their hand as the one-shot effect. The
 * inherited Play runs this first and then has the hero deal 1 projectile damage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class BountyBoardCardController : ChronoRangerOneShotCardController
    {
        public BountyBoardCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override IEnumerator ChronoRangerOneShotPlay()
        {
            // Put the bounty cards from your trash in your hand.
            IEnumerator e = MoveCards(FindCardsWhere(c => c.Location == TurnTaker.Trash && c.IsBounty), HeroTurnTaker.Hand);

            // Under Unity the move runs as a scheduled coroutine; otherwise it is run to
            // completion at once. A trash with no bounty cards just gives an empty move.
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
