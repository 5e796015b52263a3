/*
 * Before a power is used, starts a music-ducking effect for one hero's own powers. When the
 * changes apply, it shows a timed prompt naming the turn taker and the power.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public class UIUsePowerAction : UIGameAction
    {
        public override IEnumerator WillPerformAction()
        {
            UsePowerAction action = gameAction as UsePowerAction;
            string heroIdentifier = action.Power.TurnTakerController.TurnTaker.Identifier;
            // Powers contributed from other cards get no effect, and the effect is started without
            // waiting, so the action goes on while it plays.
            if (heroIdentifier == "TheArgentAdept" && !action.Power.IsContributionFromOtherCard)
            {
                // The effect ID is "Power-" followed by the identifier of the card that owns the
                // power.
                string effectID = "Power-" + action.Power.CardController.Card.Identifier;
                StartCoroutine(EffectsHelper.PlayEffectDuckingMusic(effectID, heroIdentifier));
            }
            yield return null;
        }

        public override IEnumerator WillApplyActionChanges()
        {
            UsePowerAction action = gameAction as UsePowerAction;
            string powerName = action.Power.CardController.Card.Title;
            // For character cards the prompt uses the contributing card's title, or else the
            // definition body joined with ", ", instead of the character's own title.
            if (action.Power.CardController.Card.IsCharacter) // For Multiple Personality
            {
                if (action.Power.IsContributionFromOtherCard)
                {
                    powerName = action.Power.CardSource.Card.Title;
                }
                else
                {
                    powerName = action.Power.CardController.Card.Definition.Body.ToRecursiveString(", ");
                }
            }

            yield return StartCoroutine(UIGameView.Instance.ShowPromptForDuration("[i]" + action.Power.TurnTakerController.Name + "[/i] uses " + powerName + "!", GameConstants.PromptDuration));
        }
    }
}
