/*
 * Keeps the villain turn taker from playing villain cards and has Legacy deal 2 energy damage to
 * the villain target with the highest HP at the end of his turn. It destroys the card at the start
 * of his next turn. AddTriggers registers all three effects, and Play itself does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class TakeDownCardController : CardController
    {
        public TakeDownCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //"Villain cards cannot be played."
            this.CannotPlayCards(base.GameController.FindVillainTurnTakerController(), (Card c) => c.IsVillain);
            //"At the end of your turn, {Legacy} deals the villain target with the highest HP 2 energy damage."
            base.AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction action) => this.ReceiveDamageResponse(action), TriggerType.DealDamage);
            //"At the start of your turn, destroy this card."
            base.AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction action) => this.DestroyThisCardResponse(action), TriggerType.DestroyCard);
        }

        public override IEnumerator Play()
        {
            yield break;
        }

        public IEnumerator ReceiveDamageResponse(PhaseChangeAction action)
        {
            List<Card> storedResults = new List<Card>();
            // The search asks for the single highest target among villain cards and puts it in
            // storedResults. A DealDamageAction describing the same 2 energy damage from Legacy is
            // passed along with the search.
            IEnumerator highestE = base.GameController.FindTargetWithHighestHitPoints(1, (Card card) => card.IsVillain, storedResults, new DealDamageAction(GameController, null, CharacterCard, 2, DamageType.Energy), 
                cardSource: GetCardSource());
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(highestE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(highestE);
            }
            // Takes the one card the search stored and has Legacy deal it the 2 energy damage.
            Card highest = storedResults.FirstOrDefault<Card>();
            IEnumerator damageE = this.DealDamage(highest, CharacterCard, 2, DamageType.Energy, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damageE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damageE);
            }
            yield break;
        }
    }
}
