/*
 * At the start of its owner's turn, each active hero player may discard 2 cards or destroy one of
 * their own non-character cards. The choices are gathered into a shared storedResults list. If any
 * player made no choice, the card deals infernal damage to the hero character cards whose players
 * made no choice. The discard and destroy options come from a per-player Function factory, and the
 * destroy option runs through the DestroyCard helper.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
    public class DrumOfDespairCardController : CardController
    {
        public DrumOfDespairCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The trigger is tied to this card's own TurnTaker, so it fires only at the start of
            // that turn taker's turn, not at the start of every turn.
            AddStartOfTurnTrigger(TurnTaker, DiscardDestroyOrDealDamageCardResponse, new TriggerType[]
            {
                TriggerType.DiscardCard,
                TriggerType.DestroyCard,
                TriggerType.DealDamage
            });
        }

        private IEnumerator DiscardDestroyOrDealDamageCardResponse(PhaseChangeAction phaseChange)
        {
            // EachPlayerSelectsFunction fills this list with one decision per player, and the
            // damage step reads it afterwards, so it must be filled before the damage check runs.
            List<SelectFunctionDecision> storedResults = new List<SelectFunctionDecision>();
            // Each option is offered only when its bool flag holds: discarding needs cards in
            // hand, and destroying needs destroyable cards. If neither holds, the
            // cannotDecideMessage is shown for that player.
            Func<HeroTurnTakerController, IEnumerable<Function>> functions = (HeroTurnTakerController httc) => new Function[]
            {
                new Function(httc, "Discard 2 cards.", SelectionType.DiscardCard, () => SelectAndDiscardCards(httc, new int?(2), false, null, null, false, null, null, null), new bool?(httc.HeroTurnTaker.HasCardsInHand), null),
                new Function(httc, "Destroy 1 card.", SelectionType.DestroyCard, () => DestroyCard(httc), new bool?(httc.HeroTurnTaker.HasDestroyableCards), null)
            };

            // The choice is optional, so a player may pick nothing. A declined choice or an
            // undecidable one leaves SelectedFunction null in storedResults.
            var coro = EachPlayerSelectsFunction((HeroTurnTakerController h) => h.IsHero && !h.HeroTurnTaker.IsIncapacitatedOrOutOfGame,
                functions, optional: true, storedResults: storedResults,
                allowAutoDecide: true, cannotDecideMessage: (HeroTurnTakerController h) => h.Name + " has no cards for " + Card.Title + " to discard or destroy.");
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coro);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coro);
            }
            // Damage is skipped entirely when every stored decision has a selected function.
            if (storedResults.Any((SelectFunctionDecision f) => f.SelectedFunction == null))
            {
                // Only hero character cards whose owner's controller has no selected function in
                // storedResults are hit, each for H - 1 infernal damage. Players who chose an
                // option are spared.
                IEnumerator coroutine = this.DealDamage(this.CharacterCard, (Card c) => c.IsHero && c.IsCharacter && !this.DidSelectFunction(storedResults, this.FindHeroTurnTakerController(c.Owner.ToHero())), this.H - 1, DamageType.Infernal, false);
                if (UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                }
            }

            yield break;
        }

        private IEnumerator DestroyCard(HeroTurnTakerController httc)
        {
            // The criteria limit the choice to cards owned by this hero that are not character
            // cards, so a hero character can never be picked here.
            IEnumerator destroyE = SelectAndDestroyCard(httc, new LinqCardCriteria((c) => c.Owner == httc.HeroTurnTaker && !c.IsCharacter, "owned by " + httc.Name), false);
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroyE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(destroyE);
            }
            yield return null;
        }
    }
}
