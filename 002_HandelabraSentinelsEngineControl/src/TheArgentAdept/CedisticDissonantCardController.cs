/*
 * A song card. Its perform ability is a chain of two optional destroys: the owner may destroy an
 * instrument, and only if that destruction actually happened may they destroy a non-character
 * card. Its accompany ability discards two cards and then draws three.
 */
using System.Collections;
using System.Collections.Generic;


using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept 
{
    public class CedisticDissonantCardController : SongCardController
    {

        public CedisticDissonantCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator ActivatePerform()
        {

      
            //You may destroy an instrument. If you do, you may destroy a non-character card.
            var storedResults = new List<DestroyCardAction>();
            // The destroy attempt is stored in storedResults so that the following check can see
            // whether the instrument really left play.
            IEnumerator coroutine = base.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsInstrument, "instrument"), true, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // If no instrument was chosen, or its destruction did not go through, the second
            // destroy is skipped entirely.
            if (DidDestroyCard(storedResults))
            {
                // The filter also excludes one-shots, so only non-character cards that are not
                // one-shots can be chosen. Nothing depends on this result, so no list is stored.
                // The coroutine variable is reused.
                coroutine = base.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => !c.IsCharacter && !c.IsOneShot, "non-character"), true, null);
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

        /// <summary>
        /// The discard runs before the draw, so the discarded cards cannot include cards drawn
        /// here. With 4 cards in hand, the count goes 4 to 2 to 5.
        /// </summary>
        public override IEnumerator ActivateAccompany()
        {
            //Discard 2 cards. Draw 3 cards.
            IEnumerator coroutine = base.SelectAndDiscardCards(this.HeroTurnTakerController, 2);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            coroutine = base.DrawCards(this.HeroTurnTakerController, 3);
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
