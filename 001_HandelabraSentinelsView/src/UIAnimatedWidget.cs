/*
 * Moves and resizes one widget onto another, either at once or through HOTween tweens. It can also
 * reparent the widget under the target and fade it in. UpdateToTargetWidget chooses between the
 * two paths. Both paths store the target in targetWidget and copy the target's world position,
 * width and height.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Handelabra.Sentinels.View
{
    public class UIAnimatedWidget : MonoBehaviour
    {
        public UIWidget animatedWidget;
        public UIWidget targetWidget;

        public void Start()
        {
        }

        /// <summary>
        /// When animated is false the widget snaps to the target and fadeInAtTarget is ignored.
        /// </summary>
        public void UpdateToTargetWidget(UIWidget target, bool doReparent, bool animated, bool fadeInAtTarget)
        {
            if (animated)
            {
                AnimateToTargetWidget(target, doReparent, fadeInAtTarget);
            }
            else
            {
                SnapToWidget(target, doReparent);
            }
        }

        public void AnimateToTargetWidget(UIWidget target, bool doReparent, bool fadeInAtTarget)
        {
            targetWidget = target;

            // set start properties
            if (fadeInAtTarget)
            {
                // Alpha drops to zero before any tween starts, so the alpha tween further down
                // fades the widget in from fully hidden.
                animatedWidget.alpha = 0;
            }

            // re-parent
            if (doReparent)
            {
                animatedWidget.transform.parent = targetWidget.transform;
                NGUITools.MarkParentAsChanged(targetWidget.gameObject);
            }

            // animate
            float duration = GameConstants.AnimatedWidgetDuration;

            // Position, width and height tween over the same duration toward the target's values
            // as read at this moment. A later move or resize of the target is not followed.
            HOTween.To(animatedWidget.transform, duration, "position", targetWidget.transform.position);
            HOTween.To(animatedWidget, duration, "width", targetWidget.width);
            HOTween.To(animatedWidget, duration, "height", targetWidget.height);

            if (fadeInAtTarget)
            {
                // This alpha tween uses a cubic ease, and its last argument delays its start by
                // FadeInDuration seconds.
                HOTween.To(animatedWidget, duration, "alpha", 1f, false, EaseType.EaseInOutCubic, GameConstants.FadeInDuration);
            }
        }

        [ContextMenu("SnapToWidget")]
        public void SnapToWidget(UIWidget target, bool doReparent)
        {
            targetWidget = target;

            // On this path a null target only clears targetWidget and leaves the animated widget
            // where it is.
            if (targetWidget != null)
            {
                // re-parent
                if (doReparent)
                {
                    animatedWidget.transform.parent = targetWidget.transform;
                    NGUITools.MarkParentAsChanged(targetWidget.gameObject);
                }

                animatedWidget.transform.position = targetWidget.transform.position;
                animatedWidget.width = targetWidget.width;
                animatedWidget.height = targetWidget.height;
            }
        }
    }

}
