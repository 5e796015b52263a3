/*
 * A song card. Its perform ability lets one player play a card. Its accompany ability lets the
 * owner use a power, and destroys this card only if a power was actually used.
 * SongCardController.ActivateAbility reaches both abilities.
 */
using System.Collections;
using System.Collections.Generic;


using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept 
{
    public class AlacritousSubdominantCardController : SongCardController
    {

        public AlacritousSubdominantCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ActivatePerform()
        {

            //One player may play a card.
            IEnumerator coroutine = base.SelectHeroToPlayCard(this.HeroTurnTakerController, false, true, false, null, null, null);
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

        public override IEnumerator ActivateAccompany()
        {
            //You may use a power. If you do, destroy this card.
            var storedResults = new List<UsePowerDecision>();
            // storedResults records the power decision so that WasPowerUsed can tell a declined
            // power from a used one.
            IEnumerator coroutine = base.SelectAndUsePower(this.HeroTurnTakerController, false, null, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // If no power was used, this card stays in play.
            if (base.WasPowerUsed(storedResults))
            {
                // The card is destroyed only after the power has fully resolved, so the power's
                // effects finish before the card leaves play.
                IEnumerator usePowerCoroutine = base.DestroyCard(this.Card, false,null, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(usePowerCoroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(usePowerCoroutine);
                    yield return null;
                }
            }

        }
    }
}
