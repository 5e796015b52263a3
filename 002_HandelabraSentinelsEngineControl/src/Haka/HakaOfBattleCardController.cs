/*
 * Calls DrawTwoCardsAndDiscardOneOrMoreCards from HakaOfBaseCardController, which fills a list of
 * ints. If the list has any entry, its first value becomes a one-use increase on damage dealt by
 * Haka's character card. An empty list instead leads to a message and a debug log line saying
 * nothing was increased.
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
    public class HakaOfBattleCardController : HakaOfBaseCardController
    {
        public HakaOfBattleCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The base helper fills this list, and only its first element is read below.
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
                // Only the first stored value counts. If it is 2, Haka's next damage goes up by 2,
                // and any later entries are ignored.
                int increase = discardedCards.First();
                IncreaseDamageStatusEffect effect = new IncreaseDamageStatusEffect(increase);
                effect.SourceCriteria.IsSpecificCard = CharacterCard;
                // SourceCriteria with one use means the effect changes a single damage dealt by
                // Haka and is then spent.
                effect.NumberOfUses = new int?(1);
                // The effect also expires if Haka's character card is destroyed before the effect
                // is used.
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
                IEnumerator message = GameController.SendMessageAction("Haka's damage is not increased by Haka of Battle.", Priority.Medium, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                // The same text goes to the debug log as well as the in-game message.
                Log.Debug(LogName.MegaComputer, "Haka's damage is not increased by Haka of Battle.");
            }
        }
    }
}
