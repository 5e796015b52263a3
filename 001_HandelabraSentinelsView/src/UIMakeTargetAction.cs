/*
 * Animates a card becoming a target once the engine has applied the change. It looks up the card's
 * on-screen view and runs the shared fade animation from UIBulkMakeTargetsAction on that one view,
 * or only logs when the card has no view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class UIMakeTargetAction : UIGameAction
    {

        public UIMakeTargetAction()
        {
        }

        public override IEnumerator DidApplyActionChanges()
        {
            // This relies on gameAction being a MakeTargetAction, since the "as" cast gives null
            // for any other type and the next line would then throw.
            MakeTargetAction action = gameAction as MakeTargetAction;
            Card card = action.CardToMakeTarget;
            UICardView cardView = UIGameView.Instance.FindCardViewForCard(card);
            if(cardView != null)
            {
                Debug.Log("Animating make target action for " + card.Identifier);
                yield return StartCoroutine(UIBulkMakeTargetsAction.PerformFadeAnimation(new UICardView[]{ cardView }, 10));
            }
            else
            {
                Debug.Log("Not animating make target action for " + card.Identifier);
            }
            yield break;
        }
    }
}
