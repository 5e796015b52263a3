using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.PikeIndustrialComplex
{
    /// <summary>
    /// Environment card that brings rats back from the trash and makes them stronger while it stays
    /// in play.
    /// </summary>
    public class ExperimentalMutagenCardController : CardController
    {
        public ExperimentalMutagenCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCardsAtLocation(this.TurnTaker.Trash, new LinqCardCriteria((Card c) => c.IsRat, "rat", useCardsSuffix: true, singular: false));
        }

        /// <summary>
        /// All matching rats are played, not a chosen number, and a message appears when the trash
        /// holds none.
        /// </summary>
        public override IEnumerator Play()
        {
            //When this card enters play, play all rat cards in the environment trash.
            IEnumerator coroutine = base.PlayCards(base.DecisionMaker, (Card c) => c.IsRat && c.Location == TurnTaker.Trash, optional: false, showMessageWhenNoValidCard: true, null, null, showCount: true, null, "rat cards in the environment trash");
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield return null;
        }

        /// <summary>
        /// Both damage triggers check every rat, wherever its source or target lies, not only rats
        /// this card played.
        /// </summary>
        public override void AddTriggers()
        {
            //When a rat card deals damage, increase that damage by 1.
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsRat, 1);

            //When a rat card would be dealt damage, reduce that damage by 1.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsRat, 1);

            //At the start of the environment turn, if there are 2 or more rat cards in the environment trash, destroy this card.
            AddTrigger((PhaseChangeAction p) => p.ToPhase.IsStart && p.ToPhase.TurnTaker == base.TurnTaker && TurnTaker.Trash.Cards.Where(c => c.IsRat).Count() >= 2, DestroyThisCardResponse, TriggerType.DestroyCard, TriggerTiming.After);
        }       
    }
}
