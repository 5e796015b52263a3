/*
 * A bounty that attaches to a target that is not a character card and replaces that target's
 * destruction. A before-timing trigger catches each destroy action aimed at the attached target.
 * It cancels the destroy, moves the target into its owner's deck, and then destroys this card. A
 * separate after-move trigger moves this card into the play area of whoever owns a moved attached
 * card.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class NoExecutionsCardController : BountyCardController
    {
        public NoExecutionsCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            NextToCardCriteria = (Card c) => !c.IsCharacter && c.IsTarget;
        }

        /// <summary>
        /// Indestructible targets are left out of the destroy trigger. A destroy attempt on such a
        /// target goes ahead without this card stepping in, and this card stays where it is.
        /// </summary>
        public override void AddTriggers()
        {
            //Whenever the adjacent target would be destroyed, instead it is moved into its owner's deck and this card is destroyed.
            this.AddTrigger((DestroyCardAction d) => IsNextToCard(d.CardToDestroy.Card) && !base.GameController.IsCardIndestructible(d.CardToDestroy.Card), MoveInsteadResponse, new TriggerType[2] { TriggerType.MoveCard, TriggerType.DestroyCard }, TriggerTiming.Before);

            //After the target is moved, move this card to the target owner's play area.
            this.AddTrigger((MoveCardAction d) => IsNextToCard(d.CardToMove), (MoveCardAction d) => base.MoveCard(Card, d.CardToMove.Owner.PlayArea), TriggerType.MoveCard, TriggerTiming.After);
        }

        /// <summary>
        /// The order of steps matters. The cancel comes first so the target is not destroyed as
        /// well as moved. This card is destroyed last, after its target has already gone to the
        /// deck.
        /// </summary>
        private IEnumerator MoveInsteadResponse(DestroyCardAction d)
        {
            //cancel the action
            IEnumerator coroutine = this.CancelAction(d, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            //put the adjacent card into its deck
            coroutine = base.MoveCard(d.CardToDestroy.Card, d.CardToDestroy.Card.Owner.Deck, true, false, false, true);
            // The four flags are passed through to the base class's MoveCard unchanged.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            //destroy this card
            coroutine = base.DestroyCard(Card);
            // Destroying this card is not cancelled by this card's own trigger, because that
            // trigger only fires for the card it sits next to.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}
