/*
 * Runs the villain character card's two sides, and each side registers its own end-of-turn attack
 * and protection. The flipped side checks at the start of its turn whether the card with
 * identifier "PersonalCloakingDevice" is still in play, and flips back if it is not. Playing that
 * device card flips this character card, so the two files together move the villain between sides.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class AmbuscadeCharacterCardController : VillainCharacterCardController
    {
        /// <summary>
        /// Must equal the device card's identifier, because the flipped side's start-of-turn check
        /// searches for this exact string.
        /// </summary>
        public const string PERSONAL_CLOAKING_DEVICE_IDENTIFIER = "PersonalCloakingDevice";

        public AmbuscadeCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddSideTriggers()
        {
            if (!Card.IsFlipped)
            {
                // With H = 4 this is 3 projectile damage to the hero with the highest HP at the
                // end of the villain turn.
                int amount = H - 1;
                this.SideTriggers.Add(this.AddDealDamageAtEndOfTurnTrigger(this.TurnTaker, this.CharacterCard, (Card c) => c.IsHero, TargetType.HighestHP, amount, DamageType.Projectile, false, false, 1));

                if (GameController.Game.IsAdvanced)
                {
                    // Advanced mode only: every villain target takes 1 less damage while this side
                    // is up.
                    this.SideTriggers.Add(this.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsVillain, 1));
                }
            }
            else
            {
                this.SideTriggers.Add(this.AddStartOfTurnTrigger(TurnTaker, FlipIfNoCloakingDeviceResponse, TriggerType.FlipCard));

                // Makes the character card immune to damage while it is flipped.
                this.SideTriggers.Add(this.AddImmuneToDamageTrigger((DealDamageAction dd) => dd.Target == this.Card));

                int amount = H - 1;
                // Same H - 1 amount as the front side, but energy damage aimed at the lowest-HP
                // hero instead.
                this.SideTriggers.Add(this.AddDealDamageAtEndOfTurnTrigger(this.TurnTaker, this.CharacterCard, (Card c) => c.IsHero, TargetType.LowestHP, amount, DamageType.Energy, false, false, 1));

                if (GameController.Game.IsAdvanced)
                {
                    this.SideTriggers.Add(this.AddMakeDamageIrreducibleTrigger((DealDamageAction dd) => dd.DamageSource == this.Card));
                }
            }


            // Registered on both sides, and runs before any destruction whose card to destroy is
            // this controller.
            SideTriggers.Add(AddTrigger((DestroyCardAction destroyCard) => destroyCard.CardToDestroy == this, CannotBeMovedResponse, TriggerType.Hidden, TriggerTiming.Before));
            AddDefeatedIfDestroyedTriggers(false);
        }

        /// <summary>
        /// Does nothing while the device is in play and not under another card, so the flipped side
        /// stays; otherwise it flips this card.
        /// </summary>
        private IEnumerator FlipIfNoCloakingDeviceResponse(PhaseChangeAction phaseChange)
        {
            if (!GameController.IsCardInPlayAndNotUnderCard(PERSONAL_CLOAKING_DEVICE_IDENTIFIER))
            {
                IEnumerator coroutine = FlipCard(this);
                // Under Unity the flip runs as a started coroutine; otherwise ExhaustCoroutine
                // runs it to completion before yielding.
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
        }
    }
}
