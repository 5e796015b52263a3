using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.PikeIndustrialComplex
{
    public class ChemicalExplosionCardController : CardController
    {
        public ChemicalExplosionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// X is the number of vats destroyed; every target then takes X + 3 toxic, so destroying
        /// two vats deals 5 to each.
        /// </summary>
        public override IEnumerator Play()
        {
            // select a number of vats, destroy them, and then deal toxic damage equal to the vats destroyed + 3
            IEnumerator coroutine = this.DestroyCardsAndDoActionBasedOnNumberOfCardsDestroyed(DecisionMaker, (Card c) => c.IsVat, (int X) => DealDamage(Card, (Card c) => true, X + 3, DamageType.Toxic));

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// One-shot card: it leaves play at the end of its own turn taker's turn.
        /// </summary>
        public override void AddTriggers()
        {
            // at the end of the turn, destroy this card
            base.AddEndOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }
    }
}
