/*
 * Defines a card immune to melee damage. Its start-of-turn response deals 3 energy damage to
 * heroes, and its end-of-turn response returns a minion from its turn taker's trash to play. The
 * end-of-turn response checks the trash first, then sends either a message announcing the revive
 * or a lower-priority message saying there is nothing to revive. Each engine call is a coroutine
 * that is yielded to Unity or exhausted in place, depending on UseUnityCoroutines.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class TcfStalwartCardController : CardController
    {
        public TcfStalwartCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            this.AddImmuneToDamageTrigger(d => d.Target == this.Card && d.DamageType == DamageType.Melee);
            this.AddStartOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(StartOfTurnResponse), TriggerType.DestroyCard);
            this.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(EndOfTurnResponse), TriggerType.DealDamage);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator EndOfTurnResponse(PhaseChangeAction phaseChange)
        {
            // Checking for any minion first decides which message is sent and keeps
            // ReviveCardFromTrash from running when the trash holds no minion. An empty trash
            // takes the else branch.
            if (TurnTaker.Trash.Cards.Any((Card c) => c.IsMinion))
            {
                IEnumerator message = GameController.SendMessageAction("TCF Stalwart takes a minion from the trash and puts it into play.", Priority.Medium, GetCardSource(), null, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                // Log.Debug repeats the message text for the debug log; the game message itself
                // was already sent above.
                Log.Debug("TCF Stalwart takes a minion from the trash and puts it into play.");
                // Uses the same IsMinion predicate as the check above, so the revive draws from
                // the same set of candidates the check found.
                IEnumerator revive = ReviveCardFromTrash((Card c) => c.IsMinion);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(revive);
                }
                else
                {
                    GameController.ExhaustCoroutine(revive);
                    yield return null;
                }
            }
            else
            {
                IEnumerator message2 = GameController.SendMessageAction("There are no minions in Grand Warlord Voss' trash to put into play.", Priority.Low, GetCardSource(), null, false);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message2);
                }
                else
                {
                    GameController.ExhaustCoroutine(message2);
                    yield return null;
                }
            }
            yield break;
        }

        private IEnumerator StartOfTurnResponse(PhaseChangeAction phaseChange)
        {
            // The damage comes from this card itself and goes to every card matching IsHero.
            IEnumerator damage = DealDamage(Card, c => c.IsHero, 3, DamageType.Energy);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damage);
            }
            else
            {
                GameController.ExhaustCoroutine(damage);
                yield return null;
            }
        }
    }
}
