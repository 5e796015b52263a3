/*
 * Implements the Freedom Six version of The Wraith's hero character card, with three incapacitated
 * abilities chosen by index and a power that deals melee damage from her character card to
 * selected targets. The third ability selects an ongoing card in play and returns it to its
 * owner's deck, acting only on a completed selection. Each step is a coroutine, yielded to the
 * Unity runner or passed to ExhaustCoroutine depending on UseUnityCoroutines.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class TheWraithFreedomSixCharacterCardController : HeroCharacterCardController
    {
        public TheWraithFreedomSixCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Indexes 0 to 2 pick the ability; any other value matches no case and does nothing.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        IEnumerator drawCardCoroutine = base.SelectHeroToDrawCard(this.HeroTurnTakerController, false, true);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(drawCardCoroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(drawCardCoroutine);
                        }
                        break;
                    }
                case 1:
                    {
                        // Any card with IsEnvironment can be chosen for destruction.
                        IEnumerator destroyEnvironment = SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria(c => c.IsEnvironment, "environment"));
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(destroyEnvironment);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(destroyEnvironment);
                        }
                        break;
                    }
                case 2:
                    {
                        List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                        // Only ongoing cards currently in play are offered, from any player, and
                        // the choice is recorded in storedResults rather than acted on here.
                        IEnumerator selectCardCoroutine = base.SelectCard(this.HeroTurnTakerController, SelectionType.MoveCardOnDeck, c => c.IsOngoing && c.IsInPlay, storedResults);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(selectCardCoroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(selectCardCoroutine);
                        }
                        // The first completed decision wins; if none completed, card is null and
                        // nothing moves.
                        Card card = (from d in storedResults where d.Completed select d.SelectedCard).FirstOrDefault();
                        if (card != null)
                        {
                            // The destination is the deck of the card's owner, not this hero's
                            // deck, so another player's ongoing card returns to that player.
                            IEnumerator moveCoroutine = MoveCard(card, card.Owner.Deck);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(moveCoroutine);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(moveCoroutine);
                            }
                        }
                        break;
                    }
            }
            yield break;
        }

        /// <summary>
        /// The damage source is this hero's character card and the damage type is melee; the index
        /// parameter is never read.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator dealDamageCoroutine = base.SelectTargetsAndDealDamage(CharacterCard, 1, DamageType.Melee, 2, false, 0);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageCoroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageCoroutine);
            }
            yield break;
        }
    }
}
