using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class AdhesiveFoamGrenadeCardController : CardController
    {
        public AdhesiveFoamGrenadeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Two effects are needed. One blocks card plays by the environment and the other blocks
        /// its play-card phase. Both end at the start of this hero's next turn.
        /// </summary>
        public override IEnumerator Play()
        {
            //"The environment cannot play cards until the start of your next turn.",
            //It cannot play any cards until the start of your next turn.
            CannotPlayCardsStatusEffect noPlay = new CannotPlayCardsStatusEffect();
            // Matches by turn-taker kind, so it covers whichever turn taker is the environment.
            noPlay.TurnTakerCriteria.IsEnvironment = true;
            noPlay.UntilStartOfNextTurn(this.TurnTaker);
            IEnumerator applyE = base.AddStatusEffect(noPlay);
            // The first effect is fully applied before the second one is built.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(applyE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(applyE);
            }

            //Its play card phase is also prevented until the start of your next turn.
            PreventPhaseActionStatusEffect prevent = new PreventPhaseActionStatusEffect();
            prevent.ToTurnPhaseCriteria.Phase = Phase.PlayCard;
            // The phase effect needs the actual environment turn taker, which is looked up when
            // the card is played.
            prevent.ToTurnPhaseCriteria.TurnTaker = base.GameController.FindEnvironmentTurnTakerController().TurnTaker;
            prevent.UntilStartOfNextTurn(this.TurnTaker);
            applyE = base.AddStatusEffect(prevent);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(applyE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(applyE);
            }

            yield break;
        }
    }
}
