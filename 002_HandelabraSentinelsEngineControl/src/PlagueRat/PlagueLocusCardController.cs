/*
 * Villain card that boosts damage from its character and from infected sources, and at the end of
 * each of its turns heals its character by the number of infected cards in play.
 */
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
    public class PlagueLocusCardController : CardController
    {
        public PlagueLocusCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCards(new LinqCardCriteria((c) => c.IsInfected, "infected hero"));
        }

        public override void AddTriggers()
        {
            // Each instance of damage from the character card or from any infected source is
            // increased by exactly 1.
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard || dd.DamageSource.IsInfected, 1);
            
            AddEndOfTurnTrigger(TurnTaker, RepairResponse, TriggerType.GainHP);
        }

        private IEnumerator RepairResponse(PhaseChangeAction phaseChange)
        {
            // The amount is a delegate counted when the gain resolves: four infected cards in play
            // heal 4 HP, and none heals 0.
            IEnumerator coroutine = GainHP(CharacterCard, () => GameController.FindCardsWhere((Card card) => card.IsInPlay && card.IsInfected, true).Count());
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
