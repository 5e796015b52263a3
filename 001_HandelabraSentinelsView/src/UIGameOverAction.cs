/*
 * Runs the end-of-game sequence once a game-over action succeeds. It records analytics and
 * statistics, picks a fade color from the outcome, and updates multiplayer room state and scenario
 * awards. It then removes the continue save, blocks input, fades the music and the screen to that
 * color, and opens the end-game screen. The action and the fade color are left on a new
 * GameObject.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Holoville.HOTween;

namespace Handelabra.Sentinels.View
{
    public class UIGameOverAction : UIGameAction
    {
        public override IEnumerator DidPerformAction()
        {
            Debug.Log("UIGameOverAction DidPerformAction");
            GameOverAction action = (gameAction as GameOverAction);

            if (action.IsSuccessful)
            {
                Analytics.LogGameOver(action);
                GameSerializer.SaveForFutureStatistics(action.GameController.Game);

                // The container is its own GameObject, so the action and the color stay in the
                // scene after this coroutine ends.
                GameObject dataHolder = new GameObject("EndGameDataContainer");
                EndGameDataContainer container = dataHolder.AddComponent<EndGameDataContainer>();
                container.GameOverAction = action;

                // Black is the fallback whenever no rule below replaces it.
                string colorHex = "000000";
                if (action.ResultIsVictory)
                {
                    // A victory takes the active hero's card background color. If the active turn
                    // taker is missing or is not a hero, the first hero's color is used instead.
                    if (action.GameController.ActiveTurnTaker != null && action.GameController.ActiveTurnTaker.IsHero)
                    {
                        colorHex = action.GameController.ActiveTurnTaker.CharacterCard.Definition.BackgroundColor;
                    }
                    else
                    {
                        colorHex = action.GameController.AllHeroes.First().CharacterCard.Definition.BackgroundColor;
                    }
                }
                else
                {
                    // Losses use the villain's color, except EnvironmentDefeat, which uses
                    // environment overrides and otherwise stays black.
                    if (action.EndingResult != EndingResult.EnvironmentDefeat)
                    {
                        colorHex = action.GameController.FindVillainTurnTakerController().CharacterCard.Definition.BackgroundColor;
                    }
                    else
                    {
                        // Pick the color by the environment's identifier
                        TurnTaker environment = action.GameController.FindEnvironmentTurnTakerController().TurnTaker;
                        // Only these two environment identifiers override the color, so any other
                        // environment defeat stays black.
                        if (environment.Identifier == "WagnerMarsBase")
                        {
                            // Override for Wagner
                            colorHex = "FF0000";
                        }
                        else if (environment.Identifier == "SilverGulch1883")
                        {
                            // Override for Silver Gulch
                            colorHex = "551A8B";
                        }
                    }
                }

                container.FadeColor = HexColor.HexToRGB(colorHex);
                if (MultiplayerManager.IsInRoom)
                {
                    // Flags the room as finished and clears the AFK state of every player marked
                    // as away.
                    MultiplayerManager.SetRoomProperty("go", true);
                    MultiplayerManager.GetAfkPlayers().ForEach(p => {
                        MultiplayerManager.SetAfk(false, p);
                    });
                }

                if (action.ResultIsVictory)
                {
                    // Update the scenario score
                    string periodicalID = action.GameController.Game.PeriodicalObjectID;
                    // An award is updated only on a victory, and only for games that have a
                    // periodical ID.
                    if (periodicalID != null)
                    {
                        ScenarioManager.PeriodicalAward award = ScenarioManager.UpdateAwardForPeriodical(periodicalID, action.GameController.Game.IsMultiplayer);
                        Debug.Log("Won an award: " + award);
                    }
                }
                GameSerializer.RemoveContinue();
 
                UIGameView.Instance.SetUserInteractionEnabled(false);

                // Fade out the music and the current screen (Fading out to either a pre-defined color or black)
                MusicHelper.FadeOutMusic();
                // The color is set first and alpha is then forced to 0, so the blocker starts
                // transparent whatever alpha the color carries. The tween then brings it to fully
                // opaque over the music fade time.
                UIGameView.Instance.InteractionBlockerBlackSprite.color = container.FadeColor;
                UIGameView.Instance.InteractionBlockerBlackSprite.alpha = 0.0f;
                yield return StartCoroutine(HOTween.To(UIGameView.Instance.InteractionBlockerBlackSprite, GameConstants.MusicFadeOutTime, new TweenParms().Prop("alpha", 1.0f).Ease(EaseType.EaseInOutCubic)).WaitForCompletion());

                // Show the end-game screen
                if (MenuController.Instance == null)
                {
                    // Ensures a MenuController exists before the end-game screen is pushed.
                    this.gameObject.AddComponent<MenuController>();
                }
                MenuController.PushViewController("EndGame");

            }

            yield return null;
        }
    }
}
