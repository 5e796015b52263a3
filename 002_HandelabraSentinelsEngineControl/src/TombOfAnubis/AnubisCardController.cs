/*
 * Anubis hits back once per turn when a non-environment card is destroyed, and it ignores damage
 * from environment sources. A per-turn card property under ANUBIS_KEY records that it has already
 * responded. Play, the trigger criterion, the response and the status string all read or set that
 * same flag.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
    public class AnubisCardController : CardController
    {
        public const string ANUBIS_KEY = "AnubisDealtDamage";
        public AnubisCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialString s = this.SpecialStringMaker.ShowIfElseSpecialString(() => this.HasBeenSetToTrueThisTurn(ANUBIS_KEY), () => this.Card.Title + " has dealt damage this turn.", () => this.Card.Title + " has not yet dealt damage this turn.");
            s.Condition = () => this.Card.IsInPlayAndNotUnderCard;
        }

        public override IEnumerator Play()
        {
            // Entering play after a non-environment card was already destroyed this turn uses up
            // the turn's response, so Anubis cannot react again until a later turn.
            if (HasBeenDestroyedThisTurn((Card c) => !c.IsEnvironment))
            {
                this.SetCardPropertyToTrueIfRealAction(ANUBIS_KEY);
            }
            yield break;
        }

        public override void AddTriggers()
        {
            this.AddImmuneToDamageTrigger((DealDamageAction dd) => dd.Target == this.Card && dd.DamageSource.IsEnvironment);
            this.AddTrigger<DestroyCardAction>(
                (DestroyCardAction d) => !d.CardToDestroy.Card.IsEnvironment && d.WasCardDestroyed && !this.HasBeenSetToTrueThisTurn(ANUBIS_KEY),
                this.DealDamageResponse,
                TriggerType.DealDamage,
                TriggerTiming.After);
        }

        private IEnumerator DealDamageResponse(DestroyCardAction d)
        {
            // The flag is set before the damage is dealt, so any destructions caused by this
            // damage fail the trigger's criterion instead of chaining more responses.
            this.SetCardPropertyToTrueIfRealAction(ANUBIS_KEY);
            IEnumerator e = this.DealDamageToHighestHP(Card, 2, (Card c) => !c.IsEnvironment, 2, DamageType.Infernal);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e);
            }
            yield break;
        }
    }
}
