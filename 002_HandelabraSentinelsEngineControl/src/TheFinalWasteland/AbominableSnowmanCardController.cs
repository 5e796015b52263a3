/*
 * Makes the card immune to cold damage and gives it a start-of-turn attack. The attack first finds
 * the non-environment target with the second lowest HP, then hits that one target with 2 cold and
 * 2 melee as two separate instances. If the search finds nobody, the turn passes without damage.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
    public class AbominableSnowmanCardController : CardController
    {
        public AbominableSnowmanCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // Immune to cold damage.
            AddImmuneToDamageTrigger(dd => dd.Target == base.Card && dd.DamageType == DamageType.Cold);

            // Start of turn: Abominable Snowman deals 2 cold damage and 2 melee damage to the not environment target with the second lowest HP.
            AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction action) => DealDamageResponse(action), TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction action)
        {
            // Both planned hits are described up front and handed to the HP search along with the
            // criteria, so the search sees the damage that will follow.
            List<DealDamageAction> damageInfo = new List<DealDamageAction>();
            damageInfo.Add(new DealDamageAction(base.GetCardSource(), base.Card, null, 2, DamageType.Cold));
            damageInfo.Add(new DealDamageAction(base.GetCardSource(), base.Card, null, 2, DamageType.Melee));

            // “Not environment”
            List<Card> storedResults = new List<Card>();
            // Ranking 2 means second lowest. With eligible targets at 3, 7 and 10 HP, the one at 7
            // is stored.
            IEnumerator coroutine = this.FindTargetWithLowestHitPoints(2, (Card c) => !c.IsEnvironment, storedResults, damageInfo);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // If the search stored nothing, no damage is dealt.
            Card target = storedResults.FirstOrDefault<Card>();
            if (target != null)
            {
                // Cold is dealt before melee, and each is its own instance, so effects that act
                // per hit, such as the cold immunity, see two hits.
                IEnumerator coroutine2 = this.DealDamage(base.Card, target, 2, DamageType.Cold);
                IEnumerator coroutine3 = this.DealDamage(base.Card, target, 2, DamageType.Melee);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine2);
                    yield return base.GameController.StartCoroutine(coroutine3);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine2);
                    base.GameController.ExhaustCoroutine(coroutine3);
                    yield return null;
                }
            }
        }
    }

}
