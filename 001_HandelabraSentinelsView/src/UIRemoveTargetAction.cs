/*
 * When a card stops being a target, fades its view with the shared fade routine from
 * UIBulkMakeTargetsAction; when the card has no view, it only logs that the animation was skipped.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UIRemoveTargetAction : UIGameAction
    {
        public override IEnumerator DidApplyActionChanges()
        {
            RemoveTargetAction removeTargetAction = gameAction as RemoveTargetAction;
            Card card = removeTargetAction.CardToRemoveTarget;
            UICardView view = UIGameView.Instance.FindCardViewForCard(card);
            if (view != null)
            {
                Debug.Log("Animating remove target action for " + card.Identifier);

                // The fade takes a one-view array and the value -10, passed as given.
                yield return StartCoroutine(UIBulkMakeTargetsAction.PerformFadeAnimation(
                    new[] { view },
                    -10)
                );
            }
            else
            {
                Debug.Log("Not animating remove target action for " + card.Identifier);
            }
        }
    }
}
