/*
 * Plays a card whose effect depends on the burst cards in the hero's trash. With at least one, the
 * hero picks targets for 3 sonic damage each, limited by that count. With none, a message is shown
 * and logged instead.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class SonicVortexCardController : DamageBasedOnBurstInTrashCardController
    {
        public SonicVortexCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Recounts the burst cards in the trash on every call, so the check, the log and the
            // target limit passed to the engine each read the current number.
            Func<int> X = delegate ()
            {
                return TurnTaker.Trash.Cards.Where(card => card.IsBurst).Count();
            };

            // For example, 2 burst cards let the hero choose up to 2 targets, while 0 takes the
            // else branch.
            if (X() >= 1)
            {
                Log.Debug("Tachyon may select up to " + X() + " targets.");

                // Each selected target takes a fixed 3 damage, whatever the card.
                Func<Card, int?> amount = delegate (Card c)
                {
                    return 3;
                };

                IEnumerator dealDamage = this.SelectTargetsAndDealDamage(this.CharacterCard, amount, DamageType.Sonic, X, false, 0);

                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(dealDamage);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(dealDamage);
                    yield return null;
                }
            }
            else
            {
                // The player sees this message before the same text goes to the debug log.
                IEnumerator message = base.GameController.SendMessageAction("There were no burst cards in Tachyon's trash, so no targets could be dealt damage.", Priority.Medium, this.GetCardSource(), null, false);

                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                    yield return null;
                }

                Log.Debug("There were no burst cards in Tachyon's trash, so no targets could be dealt damage.");
            }

            yield break;
        }
    }
}
