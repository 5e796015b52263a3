/*
 * One-shot that has the hero search for one equipment card, after which the inherited Play adds
 * the 1 projectile damage shot.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class DisplacedArmoryCardController : ChronoRangerOneShotCardController
    {
        public DisplacedArmoryCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override IEnumerator ChronoRangerOneShotPlay()
        {
            // Search for an equipment card.
            IEnumerator e = SearchForCards(HeroTurnTakerController, true, true, 1, 1, new LinqCardCriteria(c => c.IsEquipment, "equipment"));

            // The search finishes here before control returns, so the base class's damage step
            // follows it instead of overlapping it.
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
