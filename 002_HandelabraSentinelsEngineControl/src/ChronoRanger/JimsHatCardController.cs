/*
 * Grants its owner one extra card play in their play phase and, at the start of each of their
 * turns, makes them destroy a bounty card.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
	public class JimsHatCardController : CardController
	{
		public JimsHatCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

		public override void AddTriggers()
		{
            // Registers the extra play-phase action for this hero's play phase while the card
            // stays in play.
            AddAdditionalPhaseActionTrigger(TurnTaker, Phase.PlayCard, 1);

            // At the start of your turn, destroy a bounty card.
            AddStartOfTurnTrigger(
                TurnTaker,
                pca => SelectAndDestroyCard(
                    HeroTurnTakerController,
                    new LinqCardCriteria(
                        c => c.IsBounty,
                        "bounty"
                    ),
                    true
                ),
                TriggerType.DestroyCard
            );
		}

		public override IEnumerator Play()
		{
            // Applies the same extra play-phase action when the card is played, alongside the
            // trigger set in AddTriggers.
            IEnumerator e = AddAdditionalPhaseActionPlay(Phase.PlayCard, 1);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }
	}
}
