/*
 * Announces a hero's decision to the other players when the multiplayer manager says they should
 * see it. Only one case produces text: a yes/no decision about drawing a card that was answered
 * no.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

using Holoville.HOTween;

namespace Handelabra.Sentinels.View
{
    public class UIMakeDecisionAction : UIGameAction
    {
        public override IEnumerator DidApplyActionChanges()
        {
            MakeDecisionAction action = (gameAction as MakeDecisionAction);
            IDecision decision = action.Decision;
            HeroTurnTakerController hero = decision.HeroTurnTakerController;
            // A decision with no hero controller is skipped before the multiplayer check runs.
            if (hero != null && MultiplayerManager.ShouldShowMessageToNonControllingHeroes(hero.HeroTurnTaker))
            {
                string output = null;
                Card highlightCard = null;

                if (decision is YesNoDecision)
                {
                    var yesNo = decision as YesNoDecision;
                    // An unanswered decision, or one about anything other than drawing, leaves
                    // output null and shows nothing. A yes answer also shows nothing.
                    if (yesNo.Answer.HasValue && yesNo.SelectionType == SelectionType.DrawCard)
                    {
                        // Show a notification for not drawing a card
                        if (!yesNo.Answer.Value)
                        {
                            output = hero.TurnTaker.Name + " chose not to draw a card.";
                        }
                    }
                }

                if (output != null)
                {
                    if (highlightCard != null)
                    {
                        UIGameView.Instance.ShowRelatedCard(highlightCard);
                    }
                    yield return StartCoroutine(UIGameView.Instance.ShowPromptForDuration(output, GameConstants.PromptDuration));
                    // The related card is cleared only after the prompt's full duration has
                    // passed.
                    UIGameView.Instance.ClearRelatedCard();
                }
            }
        }
    }
}
