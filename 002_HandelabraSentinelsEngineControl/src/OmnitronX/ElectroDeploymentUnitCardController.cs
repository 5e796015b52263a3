/*
 * At the start of its owner's turn, this component lets the decision maker either draw a card or
 * play one from hand. Each option is offered only when the hero can do it, and the component base
 * class's triggers are added afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
	public class ElectroDeploymentUnitCardController : ComponentCardController
	{
		
		
        public ElectroDeploymentUnitCardController(Card card, TurnTakerController turnTakerController) 
            : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            // The trigger is tagged with both draw and play types because the response may do
            // either one.
            AddStartOfTurnTrigger(TurnTaker, DrawOrPlayResponse, new TriggerType[2] { TriggerType.DrawCard, TriggerType.PlayCard });
            // Calls the base class so its own component triggers are registered alongside this
            // one.
            base.AddTriggers();
        }

        private IEnumerator DrawOrPlayResponse(PhaseChangeAction a)
        {
            //create a list of functions that can be performed
            List<Function> list = new List<Function>();
            // CanDrawCards enables this option. The last string says no card can be played, which
            // fits the case where drawing is the only choice left.
            list.Add(new Function(DecisionMaker, "Draw a card.", SelectionType.DrawCard, () => DrawCard(this.HeroTurnTaker), CanDrawCards(this.HeroTurnTakerController), base.TurnTaker.Name + " cannot play any cards, so he must draw a card."));
            // This option is enabled by CanPlayCardsFromHand, and its message covers the case
            // where drawing is impossible. If neither option is allowed, the selection instead
            // reports the no-effect message built from the turn taker name and card title.
            list.Add(new Function(DecisionMaker, "Play a card.", SelectionType.PlayCard, () => this.SelectAndPlayCardFromHand(DecisionMaker, false, null, null, false, null), CanPlayCardsFromHand(this.HeroTurnTakerController), base.TurnTaker.Name + " cannot draw any cards, so he must play a card."));
            //ask the hero to choose a function
            IEnumerator coroutine = SelectAndPerformFunction(DecisionMaker, list, false, null, null, base.TurnTaker.Name + " cannot draw nor play any cards, so " + base.Card.Title + " has no effect.");
            // As in the other cards, Unity play yields the selection to the game controller, while
            // other hosts exhaust it at once.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
            yield break;
        }
	}
}
