/*
 * At the start of its owner's turn, deals fire damage to hero cards and then tries to play a card
 * with the Impending Casualty identifier from its owner's trash. The damage is awaited before the
 * trash is searched. When no such card is there, a message is sent and a debug line is logged
 * instead, and nothing is played.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.Megalopolis
{
    public class TargetingInnocentsCardController : CardController
    {
        /// <summary>
        /// Matched against each card's Identifier, not its title, when the trash is searched.
        /// </summary>
        private string IMPENDING_CASUALTY = "ImpendingCasualty";

        public TargetingInnocentsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The trigger lists both DealDamage and PlayCard, matching the two actions the
            // response may take.
            this.AddStartOfTurnTrigger(this.TurnTaker, this.DealDamageResponse, new TriggerType[] { TriggerType.DealDamage, TriggerType.PlayCard });
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // The amount is one less than the game's H value, so with an H of 4 each matching card
            // takes 3 fire damage.
            IEnumerator dealDamageE = base.DealDamage(this.Card, (Card card) => card.IsHero, base.GameController.Game.H - 1, DamageType.Fire, false, false);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            } else
            {
                base.GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }

            // FirstOrDefault takes only the first match, so at most one card is played even when
            // several copies lie in the trash. A null result sends control to the message branch.
            Card impendingCasualty = base.GameController.FindCardsWhere((Card card) => card.Location == TurnTaker.Trash && card.Identifier == IMPENDING_CASUALTY).FirstOrDefault();
            if (impendingCasualty != null)
            {
                IEnumerator playCardE = base.PlayCard(impendingCasualty, true);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(playCardE);
                } else
                {
                    base.GameController.ExhaustCoroutine(playCardE);
                    yield return null;
                }
            } else
            {
                IEnumerator message = base.GameController.SendMessageAction("Targeting Innocents did not put Impending Casualty into play because there were none in the environment trash.", Priority.Medium, this.GetCardSource(), null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                } else
                {
                    base.GameController.ExhaustCoroutine(message);
                    yield return null;
                }

                Log.Debug("Targeting Innocents did not put Impending Casualty into play because there were none in the environment trash.");
            }
        }
    }
}
