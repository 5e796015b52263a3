/*
 * Drives the TheScholarOfTheInfiniteCharacter hero card. Its power deals infernal damage scaled by
 * the journal's discard count, first to the card itself and then, while the card is not flipped,
 * to a chosen target. The same count feeds a special string registered in the constructor. When
 * incapacitated, the card uses one of three abilities chosen by index.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
    public class TheScholarOfTheInfiniteCharacterCardController : HeroCharacterCardController
    {
        public TheScholarOfTheInfiniteCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            Func<string> discardString = () => string.Format("{0} has discarded {1} {2} since the end of his last turn.", Card.Title, NumberOfCardsDiscardedSinceEndOfLastTurn, NumberOfCardsDiscardedSinceEndOfLastTurn.ToString_CardOrCards());
            // The condition lambda always returns true, so the discard line is shown at all times.
            this.SpecialStringMaker.ShowSpecialString(discardString, () => true);
        }

        private int NumberOfCardsDiscardedSinceEndOfLastTurn
        {
            get
            {
                // Because && binds tighter than ||, an entry counts when its card belongs to this
                // turn taker and no turn taker is responsible, or whenever this turn taker is
                // responsible. The result is then limited to entries since this turn taker's last
                // turn.
                return Journal.DiscardCardEntries().Where(en => en.Card.Owner == TurnTaker && en.ResponsibleTurnTaker == null || en.ResponsibleTurnTaker == TurnTaker).Where(Journal.SinceLastTurn<MoveCardJournalEntry>(TurnTaker)).Count();
            }
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The amount is a delegate, so the discard count is read from the journal each time it
            // is invoked rather than fixed here. With 2 discards the damage is 3.
            Func<Card, int?> amount = (Card c) => NumberOfCardsDiscardedSinceEndOfLastTurn + 1;
            IEnumerator coroutine = DealDamage(CharacterCard, CharacterCard, amount, DamageType.Infernal, false, false);
            // With Unity coroutines the step is started on the game controller; otherwise it runs
            // to completion at once. Each later step follows the same pattern.
            if (base.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // The second hit happens only on the unflipped side and reuses the same amount
            // delegate.
            if (!CharacterCard.IsFlipped)
            {
                coroutine = SelectTargetAndDealDamage(CharacterCard, amount, DamageType.Infernal, false, false);
                if (base.UseUnityCoroutines)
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

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch(index)
            {
                case 0:
                    //One player may destroy 1 ongoing card.
                    IEnumerator coroutine = SelectAndDestroyCard(this.DecisionMaker, new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing", true, false), false);
                    if (base.UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    break;
                case 1:                
                    //One hero may discard up to 3 cards.
                    coroutine = SelectHeroToDiscardCards(DecisionMaker, 0, 3, false, false);
                    if (base.UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    break;
                case 2:                
                    //One target regains 1 HP.
                    coroutine = GameController.SelectAndGainHP(DecisionMaker, 1, cardSource: GetCardSource());
                    if (base.UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    break;
            }
            // Any index other than 0, 1 or 2 matches no case and ends here with no effect.
            yield break;
        }
    }
}
