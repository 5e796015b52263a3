/*
 * At the start of its owner's turn, this card deals psychic damage to the highest-HP
 * non-environment target. The amount equals the number of cards in its owner's trash when the
 * damage is worked out. A counter of that trash is shown on the card.
 */
using System;
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public class PortalFiendCardController : CardController
    {
        public PortalFiendCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCardsAtLocation((TurnTaker.Trash));
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction) => this.DealDamageResponse(), TriggerType.DealDamage);
        }
        private IEnumerator DealDamageResponse()
        {
            // The lambda ignores its card argument and counts the trash again on each call. With 5
            // cards in the trash, the damage is 5, and an empty trash gives 0.
            Func<Card, int?> X = (Card card) => (int?)TurnTaker.Trash.Cards.Count();
            IEnumerator dealDamageE = DealDamageToHighestHP(Card, 2, c => !c.IsEnvironment, X, DamageType.Psychic);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);
            }
        }
    }
}
