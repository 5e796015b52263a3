/*
 * Environment card controller with three triggers keyed to its own turn taker. At the end of that
 * turn it destroys equipment cards, up to H of them. At the start of that turn it runs a
 * discard-to-destroy response. When the card is destroyed, each hero player may put one equipment
 * card from their trash into their play area. The end-of-turn response checks first whether any
 * equipment is in play and posts a notice instead of starting a selection when there is none.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.WagnerMarsBase
{
	public class PervasiveRedDustCardController : CardController
	{
		public PervasiveRedDustCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        /// <summary>
        /// Because every trigger names this card's own turn taker, the end-of-turn and
        /// start-of-turn responses fire only on that turn taker's turn, not on hero turns.
        /// </summary>
        public override void AddTriggers()
        {
            // At the end of the turn, destroy H equipment cards in play
            this.AddEndOfTurnTrigger(this.TurnTaker, new System.Func<PhaseChangeAction, IEnumerator>(this.DestroyEquipmentCardsResponse), TriggerType.DestroyCard, null);

            // At the start of the turn, each player may discard a card; if 1 or more is discarded, destroy this card
            this.AddStartOfTurnTrigger(this.TurnTaker, new System.Func<PhaseChangeAction, IEnumerator>(this.EachPlayerMayDiscardOneCardToDestroyThisCardResponse), new TriggerType[]
            {
                TriggerType.DiscardCard,
                TriggerType.DestroyCard
            });

            // When destroyed, each player may move 1 equipment card from their trash into their play area
            this.AddWhenDestroyedTrigger(new System.Func<DestroyCardAction, IEnumerator>(this.PutEquipmentIntoPlayResponse), new TriggerType[] { TriggerType.PlayCard });
        }

        private IEnumerator DestroyEquipmentCardsResponse(PhaseChangeAction phaseChange)
        {
            // Counting the equipment in play first lets the response post a low-priority message
            // when the count is zero, instead of starting a selection with nothing to pick.
            List<Card> list = GameController.FindCardsWhere((card) => card.IsInPlay && card.IsEquipment).ToList();
            if (list.Count() > 0)
            {
                // The number passed is H, wrapped as a nullable int, so with H = 3 the decision
                // maker is asked to destroy three equipment cards.
                IEnumerator destroyE = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((c) => c.IsEquipment, "equipment"), new int?(GameController.Game.H), false, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(destroyE);

                }
                else
                {
                    base.GameController.ExhaustCoroutine(destroyE);
                }
            }
            else
            {
                // The message goes out both to players, through SendMessageAction, and to the
                // debug log below.
                IEnumerator message3 = GameController.SendMessageAction("There are no equipment cards in play for Pervasive Red Dust to destroy.", Priority.Low, GetCardSource(), null, false);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message3);

                }
                else
                {
                    base.GameController.ExhaustCoroutine(message3);
                }
                Log.Debug("There are no equipment cards in play for Pervasive Red Dust to destroy.");
            }
            yield break;
        }

        /// <summary>
        /// Runs as the when-destroyed response, with one pass over the hero players.
        /// </summary>
        private IEnumerator PutEquipmentIntoPlayResponse(DestroyCardAction destroy)
        {
            // The arguments give each hero a minimum of 0 and a maximum of 1 equipment card, taken
            // from that hero's own trash and sent to that hero's own play area. Each player may
            // therefore decline, or move exactly one card.
            IEnumerator e = EachPlayerMovesCards(0,1,SelectionType.PutIntoPlay,new LinqCardCriteria((c) => c.IsEquipment, "equipment"), (HeroTurnTaker htt) => htt.Trash, (HeroTurnTaker htt) => new List<MoveCardDestination>() { new MoveCardDestination(htt.PlayArea) },0,null,true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
            }
            yield break;
        }
    }
}
