/*
 * Card that reacts to the start of each hero turn whose character card is infected and still a
 * target, by having that character hit the hero with the highest HP for damage scaled by the
 * infection count.
 */
using System;
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
    public class AfflictedFrenzyCardController : CardController
    {
        public AfflictedFrenzyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowListOfCards(new LinqCardCriteria((c) => c.IsHero && c.IsInfected, "infected hero"));
        }

        public override void AddTriggers()
        {
            // Matches only the start phase of a hero's turn, and requires that turn's character
            // card to be both infected and a target.
            Func<PhaseChangeAction, bool> criteria = (p) => p.ToPhase.IsStart && p.ToPhase.IsHero 
                && p.ToPhase.TurnTaker.CharacterCard.IsInfected && p.ToPhase.TurnTaker.CharacterCard.IsTarget;

            base.AddTrigger<PhaseChangeAction>(criteria, DealDamageResponse, TriggerType.DealDamage, TriggerTiming.After);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseAction)
        {
            // X ignores its argument and counts every infected card that is in play and not under
            // another card, whoever owns it; for example, three such cards make the hit 3 melee
            // damage.
            Func<Card, int?> X = (Card card) => base.GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsInfected, true).Count();
            IEnumerator coroutine = base.DealDamageToHighestHP(phaseAction.ToPhase.TurnTaker.CharacterCard,
                                                                                1,
                                                                                (Card c) => c.IsHero,
                                                                                X,
                                                                                DamageType.Melee);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield break;
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
                yield break;
            }
        }
    }
}
