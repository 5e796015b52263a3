/*
 * Adds a follow-up zap to an ammo card: after the card it sits next to deals damage, the hero's
 * character card deals 1 lightning damage to a non-hero target. The response records a journal
 * entry keyed by both cards' play indices, and the trigger checks for that entry, so the follow-up
 * does not repeat for the same pairing.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class ShockRoundsCardController : AmmoCardController
    {
        public ShockRoundsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            base.AddTriggers();
            AddTrigger<DealDamageAction>((DealDamageAction dd) => IsNextToCard(dd.CardSource.Card) && dd.DidDealDamage && !GetCardPropertyJournalEntryBoolean(string.Format("{0}-{1}", Card.PlayIndex, Card.Location.OwnerCard.PlayIndex)).HasValue, AfterDamageResponse, TriggerType.DealDamage, TriggerTiming.After);
        }

        /// <summary>
        /// Left empty so the ammo effect adds nothing before a power's damage.
        /// </summary>
        protected override IEnumerator BeforeDamageResponse(UsePowerAction power)
        {
            yield return null;
        }

        protected IEnumerator AfterDamageResponse(DealDamageAction action)
        {
            IEnumerator coroutine = this.DealDamage(this.CharacterCard, (Card c) => !c.IsHero , 1, DamageType.Lightning, optional: false);
            // Under Unity the engine steps the coroutine across frames; otherwise ExhaustCoroutine
            // runs it to completion before continuing.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            string propertyKey = string.Format("{0}-{1}", Card.PlayIndex, action.CardSource.Card.PlayIndex);
            AddCardPropertyJournalEntry(propertyKey, true);
            yield return null;
        }
    }
}
