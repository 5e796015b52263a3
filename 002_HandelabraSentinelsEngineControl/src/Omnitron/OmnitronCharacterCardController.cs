/*
 * Controls a villain character card that turns over at the start of its turn and changes its
 * end-of-turn behaviour by side. The start-of-turn flip trigger is registered on both sides and is
 * skipped when the journal already shows a flip this turn. The front side replays a drone or
 * component from its own trash, and the flipped side plays the top card of the villain deck.
 * Advanced games add a device damage modifier that differs by side. Each step runs its coroutine
 * through Unity or synchronously with ExhaustCoroutine.
 */
using Handelabra.Sentinels.Engine;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class OmnitronCharacterCardController : VillainCharacterCardController
    {
        public OmnitronCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddSideTriggers()
        {
            // This trigger is registered before the side check, so both sides flip at the start of
            // this turn taker's turn.
            this.SideTriggers.Add(this.AddStartOfTurnTrigger(this.TurnTaker, this.StartOfTurnResponse, TriggerType.FlipCard));

            if (!this.Card.IsFlipped)
            {
                //At the end of the villain turn, play a drone or a component card from the trash.
                this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, this.EndOfTurnResponse, TriggerType.PlayCard));

                if (GameController.Game.IsAdvanced)
                {
                    // On advanced games, the front side increases damage from device sources by 1,
                    // while the flipped side instead reduces damage to device targets by 1.
                    this.SideTriggers.Add(AddIncreaseDamageTrigger((dealDamage) => dealDamage.DamageSource.IsDevice, 1));
                }
            }
            else
            {
                //At the end of the villain turn, play a card from the villain deck.
                this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, this.FlippedEndOfTurnResponse, TriggerType.PlayCard));

                if (GameController.Game.IsAdvanced)
                {
                    this.SideTriggers.Add(AddReduceDamageTrigger((dealDamage) => dealDamage.Target.IsDevice, 1));
                }

            }
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator EndOfTurnResponse(PhaseChangeAction phaseChange)
        {
            // The trash is checked first, so the player sees either an announcement followed by a
            // revive, or a low-priority message that nothing can be played.
            if (this.TurnTaker.Trash.Cards.Any(c => c.IsDrone || c.IsComponent))
            {
                IEnumerator coroutine = GameController.SendMessageAction("Omnitron is self-aware, and plays a drone or component from its trash.", Priority.Medium, GetCardSource());

                if (this.UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                Log.Debug("Omnitron is self-aware, and plays a drone or component from its trash.");

                // The revive uses the same drone-or-component criteria as the check above. A card
                // that passed the check is therefore a valid choice here.
                coroutine = ReviveCardFromTrash((c) => c.IsDrone || c.IsComponent);

                if (this.UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

            }
            else
            {
                IEnumerator coroutine = GameController.SendMessageAction("Omnitron has no drone or component cards in his trash to play.", Priority.Low, GetCardSource());

                if (this.UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }

        private IEnumerator FlippedEndOfTurnResponse(PhaseChangeAction phaseChange)
        {
            // The announcement is sent and logged before the play, so players see the message
            // before the card appears.
            IEnumerator coroutine = GameController.SendMessageAction("Omnitron is rampaging and will play another card from its deck.", Priority.Medium, GetCardSource());

            if (this.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            Log.Debug("Omnitron is rampaging and will play another card from its deck.");

            // The phase change that fired this trigger is passed on to the shared
            // play-the-top-card response.
            coroutine = PlayTheTopCardOfTheVillainDeckResponse(phaseChange);

            if (this.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }

        private IEnumerator StartOfTurnResponse(PhaseChangeAction phaseChange)
        {
            // The journal check stops a second flip within one turn when a flip of this card has
            // already been recorded this turn.
            if (!this.GameController.Game.Journal.WasCardFlippedThisTurn(this.Card))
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
