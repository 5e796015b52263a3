/*
 * Runs the shared draw-two, discard-some helper and turns the first stored value into a one-use
 * damage reduction on Haka's character card. The reduction is twice that value. If the helper
 * stores nothing, a message and a debug log line report that no reduction applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class HakaOfShieldingCardController : HakaOfBaseCardController
    {
        public HakaOfShieldingCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The base helper fills this list, and only its first element is used.
            List<int> discardedCards = new List<int>();
            {
                IEnumerator drawDiscardE = DrawTwoCardsAndDiscardOneOrMoreCards(discardedCards);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(drawDiscardE);
                }
                else
                {
                    GameController.ExhaustCoroutine(drawDiscardE);
                    yield return null;
                }
            }
            if (discardedCards.Count() > 0)
            {
                // The reduction is doubled: a first stored value of 2 reduces Haka's next incoming
                // damage by 4.
                int reduction = 2 * discardedCards.First();
                ReduceDamageStatusEffect effect = new ReduceDamageStatusEffect(reduction);
                // This sets TargetCriteria rather than SourceCriteria, so it guards damage dealt
                // to Haka, unlike Haka of Battle, which boosts damage Haka deals.
                effect.TargetCriteria.IsSpecificCard = CharacterCard;
                // The effect is spent after one use, and it also ends if the character card is
                // destroyed.
                effect.NumberOfUses = new int?(1);
                effect.CardDestroyedExpiryCriteria.Card = CharacterCard;
                {
                    IEnumerator applyE = AddStatusEffect(effect, true);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(applyE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(applyE);
                        yield return null;
                    }
                }
            }
            else
            {
                IEnumerator message = GameController.SendMessageAction("Haka's next damage is not reduced by Haka of Shielding.", Priority.Medium, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                // The debug log copies the message so the no-discard path can be traced.
                Log.Debug(LogName.MegaComputer, "Haka's next damage is not reduced by Haka of Shielding.");
            }
        }
    }
}
