/*
 * At the start of its owner's turn, asks each player to discard, then has the villain character
 * card deal infernal damage to hero targets, one less for each card discarded. The discard step
 * must finish before the damage is worked out, because the damage amount reads the discard
 * decisions that step collected in storedResults.
 */
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;


namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
    public class GrimoireOfCursesCardController : CardController
    {
        public GrimoireOfCursesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            base.AddStartOfTurnTrigger(base.TurnTaker, (PhaseChangeAction phaseChange) => this.DiscardAndDealDamageResponse(phaseChange), new TriggerType[]
            {
                TriggerType.DiscardCard,
                TriggerType.DealDamage
            }, null);
        }

        private IEnumerator DiscardAndDealDamageResponse(PhaseChangeAction phaseChange)
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            // The 0 and 1 arguments set the card counts each player is asked to discard, and each
            // player's decision is added to storedResults.
            IEnumerator discard = base.EachPlayerDiscardsCards(0, new int?(1), storedResults, true, null, false);
            // Under Unity the engine drives the nested coroutine; otherwise ExhaustCoroutine runs
            // it to completion and the method yields once.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(discard);
            }
            else
            {
                base.GameController.ExhaustCoroutine(discard);
                yield return null;
            }

            int numberOfCardsDiscarded = base.GetNumberOfCardsSelected(storedResults);
            // Example: with H of 4 and two cards discarded, each hero target takes 4 - 2 = 2
            // infernal damage.
            IEnumerator damage = base.DealDamage(base.CharacterCard, (Card c) => c.IsHero, H - numberOfCardsDiscarded, DamageType.Infernal, false, false, null, null, null, false, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damage);
                yield return null;
            }
            yield break;
        }
    }
}
