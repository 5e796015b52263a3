/*
 * Hero layout with a coroutine that swaps which hero occupies the active panel slot. It fades the
 * active slot out and clears the hand and play areas. It then sends the outgoing hero's panel to
 * its home slot and moves the incoming hero's panel into the active slot. After the animation time
 * it restores the slot's alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.View;
using Holoville.HOTween;

namespace Handelabra.Sentinels.View
{
    public class UIHeroLayout : UITurnTakerLayout
    {
        [ContextMenu("Rotate Panels")]
        public IEnumerator RotateCharacterPanels(TurnTaker fromTurnTaker, TurnTaker toTurnTaker, bool animated)
        {
            UICharacterPanel fromTurnTakerPanel = UIGameView.Instance.heroPanels[fromTurnTaker.Identifier];
            // Find the panel associated with the TurnTaker
            yield return StartCoroutine(HOTween.To(this.ActiveHeroPanelLocation.widget, GameConstants.FadeOutDuration, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInOutCubic)).WaitForCompletion());

            // Move the hand and play areas off the
            ClearPlayAndHandAreas();

            var heroes = UIGameView.Instance.GameController.AllHeroes;
            // The home slot is the hero's position in AllHeroes. .Value assumes the outgoing turn
            // taker is in that list.
            int fromIndex = heroes.IndexOf(fromTurnTaker.ToHero()).Value;
            UICharacterPanelLocation fromTarget = heroPanelLocations[fromIndex];
            fromTurnTakerPanel.UpdatePanelToTarget(fromTarget, animated);

            UICharacterPanel toPanel = UIGameView.Instance.heroPanels[toTurnTaker.Identifier];
            toPanel.UpdatePanelToTarget(this.ActiveHeroPanelLocation, animated);

            // The wait happens even when animated is false, so the swap always takes
            // AnimatedWidgetDuration.
            yield return new WaitForSeconds(GameConstants.AnimatedWidgetDuration);
            // The slot's alpha is restored here because the fade above left it at 0.
            this.ActiveHeroPanelLocation.widget.alpha = 1;
        }
    }
}
