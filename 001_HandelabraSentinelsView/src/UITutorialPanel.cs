/*
 * Shows tutorial popups as coroutines. Each popup is instantiated under this panel and anchored
 * either by its own settings or below the last visible popup. It then fades in with a sound and is
 * held until a tap or a timeout, after which its end actions run. _waitingForTap and _popupTimeout
 * are shared with ContinueTapped, DecisionCompleted and ClearPopupsImmediate, which end the wait
 * early, and Update counts the timeout down each frame. ClearPopups fades every popup out and then
 * destroys it, with _clearingPopups blocking new popups meanwhile.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UITutorialPanel : MonoBehaviour
	{
        public Transform PopupPrefab;
        public UIButton TapToContinueButton;

        /// <summary>
        /// Set while a shown popup waits for ContinueTapped or DecisionCompleted. Cleared by those
        /// methods and by ClearPopupsImmediate.
        /// </summary>
        [NonSerialized]
        private bool _waitingForTap;
        [NonSerialized]
        private float _popupTimeout;
        [NonSerialized]
        private bool _clearingPopups;
        [NonSerialized]
        private List<UITutorialPopup> _visiblePopups = new List<UITutorialPopup>();

        /// <summary>
        /// Seconds a popup without tap-to-continue stays up after its fade-in, since the fade time
        /// is added to it.
        /// </summary>
        private static float DefaultPopupDuration = 2.0f;

        // Use this for initialization
        void Start()
        {
            TapToContinueButton.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            // Counts down every frame, even with no popup waiting; the timeout branch sets a fresh
            // value before it waits.
            _popupTimeout -= Time.deltaTime;
        }

        public IEnumerator ShowTutorialPopup(TutorialPopup popup)
        {
            // A popup already on screen, or any popup requested while a fade-out runs, is skipped
            // entirely, end actions included.
            if (!_visiblePopups.Any(p => p.Popup == popup) && !_clearingPopups)
            {
                if (popup.ClearPrevious)
                {
                    // Waits until the fade-out and destroy finish before the new popup appears.
                    yield return StartCoroutine(ClearPopups());
                }

                // A popup with null text creates nothing and waits for nothing, but its end
                // actions still run.
                if (popup.Text != null)
                {
                    Debug.Log("Showing popup: " + popup.Text);

                    #region Create and Position Popup
                    Transform t = UnityEngine.Object.Instantiate(PopupPrefab) as Transform;
                    t.parent = this.transform;
                    NGUITools.MarkParentAsChanged(t.gameObject);
                    // Resets local scale to one under the panel after reparenting.
                    t.localScale = Vector3.one;

                    UITutorialPopup popupView = t.GetComponent<UITutorialPopup>();
                    popupView.Configure(popup);

                    bool anchorOverridden = false;
                    UIWidget widget = t.GetComponent<UIWidget>();
                    // Override anchors
                    if (popup.AnchorLeft != null)
                    {
                        anchorOverridden = true;
                        widget.leftAnchor.target = this.transform;
                        widget.leftAnchor.relative = popup.AnchorLeft.Value;
                        // Overridden edges anchor to the panel at the popup's relative value. Left
                        // is pushed 110 pixels right and top 30 pixels down, while right and
                        // bottom get no offset.
                        widget.leftAnchor.absolute = 110;
                    }
                    if (popup.AnchorRight != null)
                    {
                        anchorOverridden = true;
                        widget.rightAnchor.target = this.transform;
                        widget.rightAnchor.relative = popup.AnchorRight.Value;
                        widget.rightAnchor.absolute = 0;
                    }
                    if (popup.AnchorTop != null)
                    {
                        anchorOverridden = true;
                        widget.topAnchor.target = this.transform;
                        widget.topAnchor.relative = popup.AnchorTop.Value;
                        widget.topAnchor.absolute = -30;
                    }
                    if (popup.AnchorBottom != null)
                    {
                        anchorOverridden = true;
                        widget.bottomAnchor.target = this.transform;
                        widget.bottomAnchor.relative = popup.AnchorBottom.Value;
                        widget.bottomAnchor.absolute = 0;
                    }

                    // With no override and at least one visible popup, the new popup stacks under
                    // the last one. Its top sits 60 pixels below that popup's background bottom
                    // edge, and it shares that popup's left and right edges. The first popup keeps
                    // the prefab's anchors.
                    if (!anchorOverridden)
                    {
                        if (_visiblePopups.Count > 0)
                        {
                            UITutorialPopup lastPopup = _visiblePopups.Last();
                            widget.topAnchor.target = lastPopup.BackgroundSprite.transform;
                            widget.topAnchor.relative = 0.0f;
                            widget.topAnchor.absolute = -60;
                            widget.leftAnchor.target = lastPopup.transform;
                            widget.leftAnchor.relative = 0.0f;
                            widget.leftAnchor.absolute = 0;
                            widget.rightAnchor.target = lastPopup.transform;
                            widget.rightAnchor.relative = 1.0f;
                            widget.rightAnchor.absolute = 0;
                        }
                    }

                    // Rebinds and recomputes the anchors so the new targets take effect before the
                    // fade starts.
                    widget.ResetAndUpdateAnchors();

                    // Added before the wait so later popups can stack under this one and the clear
                    // methods can find it.
                    _visiblePopups.Add(popupView);
                    #endregion

                    #region Animate Fading In

                    EffectsHelper.PlayEffect(GameConstants.TutorialPopupSoundID, null, true);

                    // Starts invisible and tweens to full alpha over TutorialPopupAppearDuration.
                    widget.alpha = 0.0f;
                    HOTween.To(widget, GameConstants.TutorialPopupAppearDuration, new TweenParms().Prop("alpha", 1.0f).Ease(EaseType.EaseInOutCubic));
                    #endregion

                    if (popup.TapToContinue)
                    {
                        _waitingForTap = true;
                        TapToContinueButton.gameObject.SetActive(true);

                        // Polls once per frame until ContinueTapped, DecisionCompleted or
                        // ClearPopupsImmediate clears the flag.
                        while (_waitingForTap)
                        {
                            DebugLogger.LogInfrequent("Waiting for tap to continue on popup: " + popup.Text);
                            yield return null;
                        }

                        TapToContinueButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        // The fade-in time is added, so the popup is fully visible for about
                        // DefaultPopupDuration seconds. A fade of F seconds gives a wait of 2 + F.
                        _popupTimeout = DefaultPopupDuration + GameConstants.TutorialPopupAppearDuration;
                        while (_popupTimeout > 0.0f)
                        {
                            DebugLogger.LogInfrequent("Waiting for popup to timeout: " + popup.Text);
                            yield return null;
                        }
                    }
                   
                }

                if (popup.OnEndActions != null)
                {
                    // Runs each end action in list order once the wait is over.
                    popup.OnEndActions.ForEach(a => a());
                }
            }
        }

        public void ClearPopupsImmediate()
        {
            // Each popup leaves the list before it is destroyed. Clearing its parent takes it out
            // of this panel's hierarchy at once, although Destroy only completes at the end of the
            // frame.
            while (_visiblePopups.Count > 0)
            {
                UITutorialPopup popup = _visiblePopups.First();
                _visiblePopups.Remove(popup);
                popup.transform.parent = null;
                Destroy(popup.gameObject);
            }

            // Resetting the wait state releases any coroutine still waiting on a popup, and
            // clearing _clearingPopups lets new popups show again.
            _waitingForTap = false;
            _popupTimeout = 0f;
            _clearingPopups = false;
        }

        public IEnumerator ClearPopups()
        {
            // With no popups this ends at once and never sets _clearingPopups.
            if (_visiblePopups.Count > 0)
            {
                _clearingPopups = true;
                foreach (UITutorialPopup popup in _visiblePopups)
                {
                    HOTween.To(popup.GetComponent<UIWidget>(), GameConstants.TutorialPopupDisappearDuration, new TweenParms().Prop("alpha", 0.0f).Ease(EaseType.EaseInOutCubic));
                }

                // Destroying waits until the fade-out duration has passed, so popups reach zero
                // alpha before they vanish.
                yield return new WaitForSeconds(GameConstants.TutorialPopupDisappearDuration);
                ClearPopupsImmediate();
            }
        }

        public void ContinueTapped()
        {
            _popupTimeout = 0;
            _waitingForTap = false;
        }

        /// <summary>
        /// Ends any current tap or timeout wait, exactly as a tap does.
        /// </summary>
        public void DecisionCompleted(UIDecisionPresentation presentation)
        {
            _popupTimeout = 0;
            _waitingForTap = false;
        }

        public void StopTutorial()
        {
            Debug.Log("TutorialPanel.StopTutorial");
            ClearPopupsImmediate();
            // Deactivating the panel also stops any coroutines running on it, after the popups
            // have been destroyed and the waits released.
            this.gameObject.SetActive(false);
        }
	}

}
