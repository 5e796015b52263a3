/*
 * Base for treasure cards. When a trial card is destroyed, a hero whose character card is not
 * flipped can be chosen, and the treasure moves into that hero's play area. From then on,
 * decisions for the card go to that hero's controller, and its power calls the subclass's
 * TreasurePower with that hero's character card as the actor. Subclasses supply TreasurePower and
 * call base.AddTriggers to keep the move trigger.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
	public abstract class TreasureCardController : CardController
    {
        /// <summary>
        /// Derived from where the card currently sits, not fixed. Outside a hero-owned location
        /// there is no decision maker and null is returned.
        /// </summary>
        public override HeroTurnTakerController DecisionMaker
        {
            get
            {
                TurnTaker turnTaker = Card.Location.OwnerTurnTaker;
                if (turnTaker != null && turnTaker.IsHero)
                {
                    return base.GameController.FindHeroTurnTakerController(turnTaker.ToHero());
                }
                return null;
            }
        }
        public TreasureCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The destruction of any trial card fires this, whoever owns the trial.
            AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsTrial, MoveToPlayAreaResponse, TriggerType.MoveCard, TriggerTiming.After);
        }

        private IEnumerator MoveToPlayAreaResponse(DestroyCardAction destroy)
        {
            List<SelectTurnTakerDecision> storedResults = new List<SelectTurnTakerDecision>();
            {
                // Heroes whose character card is flipped are not offered. The selection, if any,
                // is recorded in storedResults.
                IEnumerator e = SelectHeroTurnTaker(null, SelectionType.MoveCardToPlayArea, storedResults, true, false, (TurnTaker tt) => !tt.CharacterCard.IsFlipped);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                    yield return null;
                }
                // If no hero was selected, the treasure stays where it is.
                if (DidSelectTurnTaker(storedResults))
                {
                    // Only the first stored decision is used; its turn taker is converted to a
                    // hero to reach that hero's play area.
                    HeroTurnTaker hero = storedResults.FirstOrDefault().SelectedTurnTaker.ToHero();
                    e = MoveCard(Card, hero.PlayArea);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(e);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The owner is read at call time, so the power acts for the hero whose area holds the
            // card now. A non-hero owner makes the power do nothing.
            TurnTaker turnTaker = Card.Location.OwnerTurnTaker;
            if (turnTaker.IsHero)
            {
                IEnumerator e = TreasurePower(turnTaker.CharacterCard);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Each treasure implements this, receiving the holding hero's character card to act with.
        /// </summary>
        protected abstract IEnumerator TreasurePower(Card heroCharacterCard);
	}
}
