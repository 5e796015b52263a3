using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    /// <summary>
    /// Base for cards that attach to a target when played. Subclasses narrow NextToCardCriteria in
    /// their constructors and supply their own triggers.
    /// </summary>
    public abstract class BountyCardController : CardController
    {
        public BountyCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            //This card can't react to its own play, as it has not yet been played!
            AllowAddingTriggersBeforePlay = false;
            // The default accepts any target, heroes included. Every subclass shown here replaces
            // it.
            NextToCardCriteria = (Card c) => c.IsTarget;
        }

        public Func<Card, bool> NextToCardCriteria { get; set; }

        /// <summary>
        /// Triggers are added only after this card is next to its target, so IsNextToCard checks in
        /// subclass triggers have a card to match.
        /// </summary>
        public override IEnumerator Play()
        {
            //Select a target and put this card next to it.
            IEnumerator coroutine = SelectCardAndMoveThisCardNextToIt(NextToCardCriteria);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            //Add the basic bounty triggers now that we're in play
            AddTriggers();
        }
    }
}
