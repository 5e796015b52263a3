/*
 * Spite drug card that, once per turn, reduces damage dealt to the character card by H - 2. A
 * per-card property flag records the use and is shared by the play effect, the damage trigger and
 * the status string. Play marks the flag if the character was already damaged this turn. The
 * trigger is checked before each damage and fires only while the flag is unset.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class PL602CompoundOmicronCardController : DrugCardController
    {
        public PL602CompoundOmicronCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // SpecialStringMaker

            SpecialStringMaker.ShowIfElseSpecialString(() => HasBeenSetToTrueThisTurn(REDUCED_DAMAGE_THIS_TURN), () => this.Card.Title + " has already reduced damage this turn.", () => this.Card.Title + " has not yet reduced damage this turn.").Condition = (() => this.Card.IsInPlayAndNotUnderCard);
        }

        public override IEnumerator Play()
        {
            //Once per turn, when $CharacterCard would be dealt damage, reduce that damage by {H - 2}
            if (HasBeenDealtDamageThisTurn(CharacterCard))
            {
                // Counts earlier damage this turn as the once-per-turn chance being used up, so a
                // card played mid-turn reduces nothing until the next turn.
                SetCardPropertyToTrueIfRealAction(REDUCED_DAMAGE_THIS_TURN);
            }
            yield return null;
        }

        public override void AddTriggers()
        {

            this.AddTrigger<DealDamageAction>(dd => dd.Target == base.CharacterCard && !HasBeenSetToTrueThisTurn(REDUCED_DAMAGE_THIS_TURN) && dd.CanDealDamage, this.ReduceDamageResponse, TriggerType.ReduceDamage, TriggerTiming.Before);
        }

        private IEnumerator ReduceDamageResponse(DealDamageAction dd)
        {
            // The flag is set before reducing, so the trigger condition fails for any later damage
            // this turn.
            SetCardPropertyToTrueIfRealAction(REDUCED_DAMAGE_THIS_TURN);
            IEnumerator coroutine;

            // With H of 3 the damage is reduced by 1, and with H of 5 it is reduced by 3.
            coroutine = ReduceDamage(dd, this.H - 2);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            
            yield break;
        }

        /// <summary>
        /// Property key read by HasBeenSetToTrueThisTurn, so all three uses see the same flag.
        /// </summary>
        public const string REDUCED_DAMAGE_THIS_TURN = "PL602CompoundOmicronReducedDamage"; 
    }
}
