/*
 * Plays a card that lets the hero pick one target with 2 or fewer HP and destroy it.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class SuckerPunchCardController : CardController
    {
        public SuckerPunchCardController(Card card, TurnTakerController turnTakerController) 
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            // Both conditions must hold: a target at 2 HP qualifies, one at 3 HP does not, and
            // cards that are not targets are excluded.
            IEnumerator destroyCard = SelectAndDestroyCard(HeroTurnTakerController, 
                                                           new LinqCardCriteria(c => c.IsTarget && (c.HitPoints <= 2),
                                                                                "targets with 2 or fewer HP"));

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyCard);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroyCard);
                yield return null;
            }
            yield break;
        }
    }
}
