/*
 * Abstract base for tool cards: playing one returns the in-play cards that match IsTool to their
 * owners' hands, and subclasses add only triggers. The UseUnityCoroutines branch either starts the
 * enumerator as a coroutine or exhausts it and yields once.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public abstract class ToolCardController : CardController
    {
        public ToolCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        { }

        public override IEnumerator Play()
        {
            // The criteria test IsTool alone, with no owner check, and the string "tool" labels
            // the matched cards.
            IEnumerator returnEnumerator = base.ReturnCardsInPlayToOwnersHand(new LinqCardCriteria((Card c) => c.IsTool, "tool"), false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(returnEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(returnEnumerator);
                yield return null;
            }
            yield break;
        }
    }
}
