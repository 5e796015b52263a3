/*
 * Part of UIGameView. While in a multiplayer room it refreshes the text of the open decision
 * presentation, whichever style it uses. A natural-style decision is instead resolved through
 * MakeDecision when its hero's player is away. It also has a coroutine that shows an overlay,
 * waits until the overlay is deactivated, then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.View;

namespace Handelabra.Sentinels.View
{
    public partial class UIGameView : MonoBehaviour
    {
        public void UpdateVisibleDecisionPresentations()
        {
            // Outside a room, or with no presentation open, nothing is refreshed.
            if (MultiplayerManager.IsInRoom && _currentDecisionPresentation != null)
            {
                if (_currentDecisionPresentation.PresentationStyle == DecisionPresentationStyle.Window)
                {
                    decisionWindow.UpdatePresentationText();
                }
                else if(_currentDecisionPresentation.PresentationStyle == DecisionPresentationStyle.YesNoDialog)
                {
                    yesNoDialog.UpdatePresentationText();
                }
                else if (_currentDecisionPresentation.PresentationStyle == DecisionPresentationStyle.DamageTypeDialog)
                {
                    DamageTypeDialog.UpdatePresentationText();
                }
                else if(_currentDecisionPresentation.PresentationStyle == DecisionPresentationStyle.List)
                {
                    _decisionLists.ForEach(d => d.UpdatePresentationText());
                }
                else if(_currentDecisionPresentation.PresentationStyle == DecisionPresentationStyle.Natural && MultiplayerManager.IsAfk(_currentDecisionPresentation.Decision.HeroTurnTakerController))
                {
                    // The related card is cleared before the decision coroutine starts.
                    ClearRelatedCard();
                    StartCoroutine(MakeDecision(_currentDecisionPresentation.Decision, _currentDecisionPresentation.DecisionGroup));
                }
            }
        }

        public IEnumerator ShowMegaComputerIntervene()
        {
            GameObject megaComputerIntervene = NGUITools.AddChild(UICamera.gameObject, MegaComputerIntervenePrefab);
            // This polls once per frame. If the overlay is never deactivated, the coroutine never
            // finishes.
            while (megaComputerIntervene.activeSelf)
            {
                yield return null;
            }
            Destroy(megaComputerIntervene);
            yield break;
        }
    }
}
