using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
    /// <summary>
    /// At the start of its turn it hits the two highest-HP targets other than itself with 3 melee
    /// and 3 toxic each. Then it shuffles itself back into its own deck.
    /// </summary>
    public class MongolianDeathWormCardController : CardController
    {
        public MongolianDeathWormCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // Start of turn: Mongolian Deathworm deals two Target with the highest AND 2nd highest HP 3 toxic damage and 3 melee damage each, and shuffles itself into the villain deck.
            AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction phase) => DealDamageAndShuffleIntoDeckResponse(phase), new TriggerType[] { TriggerType.DealDamage, TriggerType.MoveCard, TriggerType.ShuffleDeck });
        }

        private IEnumerator DealDamageAndShuffleIntoDeckResponse(PhaseChangeAction phase)
        {
            IEnumerator coroutine;

            //Let's set up the damage values we're going to be popping into the DealMultipleInstancesOfDamageResponse. the 'Source' will be the Mongolian Death Worm obviously.
            List<DealDamageAction> damageInfo = new List<DealDamageAction>();
            // Melee is listed before toxic. The same list drives both the target search and the
            // damage.
            damageInfo.Add(new DealDamageAction(base.GetCardSource(), base.Card, null, 3, DamageType.Melee));
            damageInfo.Add(new DealDamageAction(base.GetCardSource(), base.Card, null, 3, DamageType.Toxic));

            List<Card> storedResults = new List<Card>();
            // Find target with highest HP AND the 2nd highest HP
            coroutine = this.FindTargetsWithHighestHitPoints(1, 2, (Card c) => c != base.Card, storedResults, null, damageInfo); // Cannot target the Deathworm!
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            //Deal both instances of damage to the HighestHP/2nd HighestHP target(/s)
            coroutine = base.DealMultipleInstancesOfDamage(damageInfo, (Card c) => storedResults.Contains(c));
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            //"and shuffles itself into the villain deck".
            coroutine = base.MoveCard(Card, base.TurnTaker.Deck, false, false, false, true, true);
            IEnumerator coroutine2 = ShuffleDeck(TurnTaker);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
            yield break;
        }
    }
}
