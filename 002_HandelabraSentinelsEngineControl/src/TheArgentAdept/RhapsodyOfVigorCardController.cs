/*
 * A song card with only a perform ability: the owner picks up to 5 targets, and each regains 1 HP.
 * Accompany keeps the base version, which does nothing.
 */
using System.Collections;
using System.Collections.Generic;


using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept 
{
    public class RhapsodyOfVigorCardController : SongCardController
    {

        public RhapsodyOfVigorCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The final 5 is the upper limit on targets, so up to 5 HP can be restored in total.
        /// </summary>
        public override IEnumerator ActivatePerform()
        {

            //Up to 5 targets regain 1 HP each.
            IEnumerator coroutine = base.SelectAndGainHP(this.HeroTurnTakerController, 1 ,false, null, 5);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

        }

    }




}
