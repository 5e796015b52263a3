/*
 * A song card. Its perform ability lets one player use a power. Its accompany ability restores 2
 * HP to the owner's hero character card.
 */
using System.Collections;
using System.Collections.Generic;


using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept 
{
    public class InspiringSupertonicCardController : SongCardController
    {

        public InspiringSupertonicCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Arguments are passed as shown. The engine helper handles the choice of player and power.
        /// </summary>
        public override IEnumerator ActivatePerform()
        {

            //One player may use a power.
            IEnumerator coroutine = base.SelectHeroToUsePower(this.HeroTurnTakerController, false, true, false,null, null ,true);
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

        /// <summary>
        /// base.CharacterCard is the owner's hero character, so that card gains the HP, not this
        /// song card.
        /// </summary>
        public override IEnumerator ActivateAccompany()
        {
            //Gain 2 HP.
            IEnumerator coroutine = base.GainHP(base.CharacterCard, 2, false, null, null);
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
