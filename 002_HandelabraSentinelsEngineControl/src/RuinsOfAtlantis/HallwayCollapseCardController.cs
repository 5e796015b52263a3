/*
 * Play has this card deal 3 melee damage once to every card matching IsInPlay. An end-of-turn
 * trigger for its owner then destroys it, so it leaves play at the end of its owner's turn.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RuinsOfAtlantis
{
    public class HallwayCollapseCardController : CardController
    {
        public HallwayCollapseCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // At the end of its turn: destroy Hallway Collapse.
            base.AddEndOfTurnTrigger(base.TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }

        public override IEnumerator Play()
        {
            // When played, Hallway Collapse deals each card in play 3 melee damage.
            IEnumerator action = DealDamage(Card, c => c.IsInPlay, 3, DamageType.Melee);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(action);
            }
            else
            {
                base.GameController.ExhaustCoroutine(action);
                yield return null;
            }

            yield break;
        }
    }
}
