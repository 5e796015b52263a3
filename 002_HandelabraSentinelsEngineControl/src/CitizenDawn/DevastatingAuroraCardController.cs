/*
 * Card controller whose play effect destroys three groups of cards in order: hero ongoing cards,
 * then equipment, then environment cards, with each pass going through DecisionMaker.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
    public class DevastatingAuroraCardController : CardController
    {
        public DevastatingAuroraCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {


        }

        public override IEnumerator Play()
        {
            // Matches a card only when it is both a hero card and an ongoing card.
            IEnumerator coroutine = DestroyCards(DecisionMaker, (Card card) => card.IsHero && card.IsOngoing);

            // Either yields the nested coroutine to the game controller or runs it to completion
            // at once, so this destruction pass ends before the equipment pass starts; the same
            // pattern repeats below.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            coroutine = DestroyCards(DecisionMaker, (Card card) => card.IsEquipment);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            coroutine = DestroyCards(DecisionMaker, (Card card) => card.IsEnvironment);

            if (UseUnityCoroutines)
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
    }
}
