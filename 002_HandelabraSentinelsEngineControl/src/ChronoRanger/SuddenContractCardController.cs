/*
 * Handles playing this one-shot card by searching, through the hero's controller, for cards marked
 * as bounty, and running that search as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class SuddenContractCardController : ChronoRangerOneShotCardController
    {
        public SuddenContractCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ChronoRangerOneShotPlay()
        {
            // Only cards whose IsBounty is true match the criteria; "bounty" is the description
            // passed along with the predicate.
            IEnumerator enumerator = SearchForCards(HeroTurnTakerController, true, false, 1, 1, new LinqCardCriteria((Card c) => c.IsBounty, "bounty", true, false));
            // Under Unity the search is started through GameController; otherwise it is run to
            // completion before yielding.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(enumerator);
            }
            else
            {
                GameController.ExhaustCoroutine(enumerator);
                yield return null;
            }
            yield break;
        }
    }
}
