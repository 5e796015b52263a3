/*
 * Controls a villain character card whose triggers depend on which side is face up.
 * AddSideTriggers registers one set of start-of-turn, end-of-turn and damage triggers for the
 * front side and another for the flipped side, and adds defeat-on-destroy triggers in both cases.
 * The two start-of-turn responses make opposite checks for components in play, so the card turns
 * over as components enter and leave play. Each response runs its engine coroutine through Unity
 * or synchronously with ExhaustCoroutine, depending on UseUnityCoroutines.
 */
using System;
using Handelabra.Sentinels.Engine;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class CosmicOmnitronCharacterCardController : VillainCharacterCardController
    {
        public CosmicOmnitronCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddSideTriggers()
        {
            // IsFlipped is read once per call, so the triggers collected into SideTriggers match
            // whichever side is face up when this runs.
            if (!this.Card.IsFlipped)
            {
                //Flip this card if there are no components in play.
                this.SideTriggers.Add(this.AddStartOfTurnTrigger(this.TurnTaker, this.StartOfTurnResponse, TriggerType.FlipCard));

                //At the end of the villain turn, play a card from the villain deck.
                this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, this.PlayTheTopCardOfTheVillainDeckResponse, TriggerType.PlayCard));

                if (GameController.Game.IsAdvanced)
                {
                    // On advanced games, the front side reduces damage dealt to device targets by
                    // 1.
                    this.SideTriggers.Add(AddReduceDamageTrigger((dealDamage) => dealDamage.Target.IsDevice, 1));
                }
            }
            else
            {
                // The flipped side uses a different start-of-turn check,
                // FlippedStartOfTurnResponse, which flips when components are present rather than
                // absent.
                this.SideTriggers.Add(this.AddStartOfTurnTrigger(this.TurnTaker, this.FlippedStartOfTurnResponse, TriggerType.FlipCard));

                // Any played card that is a drone causes the top villain card to be played after
                // the play resolves.
                this.SideTriggers.Add(this.AddTrigger<PlayCardAction>((play) => play.CardToPlay.IsDrone, this.FlippedPlayDroneResponse, TriggerType.PlayCard, TriggerTiming.After, ActionDescription.Unspecified, true, true));

                //At the end of the villain turn, this card deals (H - 1) energy damage to the (H - 2) hero targets with the highest HP.
                this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, this.FlippedEndOfTurnResponse, TriggerType.DealDamage));

                if (GameController.Game.IsAdvanced)
                {
                    // On advanced games, the flipped side increases damage dealt by device sources
                    // by 1. This is the opposite of the front side's reduction to devices.
                    this.SideTriggers.Add(AddIncreaseDamageTrigger((dealDamage) => dealDamage.DamageSource.IsDevice, 1));
                }
            }

            // This call sits outside the if/else, so both sides get the defeat triggers.
            AddDefeatedIfDestroyedTriggers();
        }

        /// <summary>
        /// Playing this card runs nothing of its own; its behaviour comes entirely from the side
        /// triggers.
        /// </summary>
        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator FlippedAdvancedDealDamageResponse(DealDamageAction dealDamage)
        {
            IEnumerator coroutine = IncreaseDamage(dealDamage, 1);

            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }

        private IEnumerator FlippedEndOfTurnResponse(PhaseChangeAction phaseChange)
        {
            var highest = new List<Card>();

            // This action is built only to be passed to FindTargetsWithHighestHitPoints as
            // context. The actual damage is dealt later by DealDamage, not through this object.
            DealDamageAction dealDamageAction = new DealDamageAction(this.GameController, this.CharacterCard, null, this.GameController.Game.H - 1, DamageType.Energy);

            // The matching hero cards with the highest HP are collected into highest, with H - 2
            // passed as the number to find. With H = 4, that is 2 cards.
            IEnumerator coroutine = this.GameController.FindTargetsWithHighestHitPoints(1, this.GameController.Game.H - 2, (Card card) => card.IsHero, highest, dealDamageAction, null, GetCardSource());

            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Damage goes only to the cards gathered in highest, at H - 1 energy each. For
            // example, H = 4 gives 3 energy damage to each of the two chosen targets.
            coroutine = DealDamage(this.CharacterCard, (Card card) => highest.Contains(card), this.GameController.Game.H - 1, DamageType.Energy);

            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }

        private IEnumerator FlippedPlayDroneResponse(PlayCardAction playCard)
        {
            // Reuses the shared play-the-top-card response and passes the drone's PlayCardAction
            // as its argument.
            IEnumerator coroutine = PlayTheTopCardOfTheVillainDeckResponse(playCard);

            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// Flips the card when at least one component is in play. This is the reverse of
        /// StartOfTurnResponse, so the card flips back to its front only when a component has
        /// returned to play.
        /// </summary>
        private IEnumerator FlippedStartOfTurnResponse(PhaseChangeAction phaseChange)
        {
            /*
             * Check for components in play here instead of using the Journal because it can
             * be destroyed soon after being played.
             */
            var componentsInPlay = this.GameController.FindCardsWhere((Card c) => c.IsComponent && c.IsInPlay, true);
            if (componentsInPlay.Count() > 0)
            {
                IEnumerator coroutine = FlipCard(this);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }

        /// <summary>
        /// Flips the card when no component is in play. For example, if the only component was
        /// destroyed earlier, the count here is 0 and the card turns over.
        /// </summary>
        private IEnumerator StartOfTurnResponse(PhaseChangeAction phaseChange)
        {
            /*
             * Check for components in play here instead of using the Journal because it can
             * be destroyed soon after being played.
             */
            var componentsInPlay = this.GameController.FindCardsWhere((Card c) => c.IsComponent && c.IsInPlay, true);
            if (componentsInPlay.Count() == 0)
            {
                IEnumerator coroutine = FlipCard(this);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }
    }
}
