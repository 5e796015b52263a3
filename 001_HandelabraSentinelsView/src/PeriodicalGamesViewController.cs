/*
 * Runs the periodical browsing screen: it shows one periodical at a time with its hero lineup and
 * award, lets the player step to newer or older entries, and launches local or online play for it.
 * Displaying a periodical stores it in _displayedPeriodical, fills the shared NewGameDataContainer
 * from its scenario, rebuilds the hero grid and recalculates which buttons are visible. When the
 * Parse backend is initialized, Start shows any latest periodical already known and starts an
 * async fetch whose callback fills in the view if nothing was shown yet.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using System;

namespace Handelabra.Sentinels.View
{
    public class PeriodicalGamesViewController : MonoBehaviour
    {
        public AudioListener Listener;
        public GameObject HeroCellPrefab;
        public UIGrid HeroGrid;
        public PeriodicalView SelectedPeriodicalView;
        public UIButton NewerButton;
        public UIButton OlderButton;
        public UIButton PlayLocalButton;
        public UIButton PlayOnlineQuickButton;
        public UIButton PlayOnlineCustomButton;
        public UIButton GetExpansionsButton;
        public UIButton ToggleAwardDisplayButton;
        public UIPanel LoadingPanel;
        public UIWidget[] NonFadeWidgets;
        public Transform ComicTransform;

        /// <summary>
        /// Null until a periodical is displayed; the play, browse and award actions all read it.
        /// </summary>
        private Periodical _displayedPeriodical;
        /// <summary>
        /// Picks which of the local or online award the comic shows when both exist;
        /// DisplayPeriodical overrides it otherwise.
        /// </summary>
        private bool _showingOnlineAward;

        // Use this for initialization
        void Start()
        {
            SelectedPeriodicalView.gameObject.SetActive(false);

            // Without an initialized backend nothing is fetched and the periodical view stays
            // hidden.
            if (ParseManager.Initialized)
            {
                LoadingPanel.gameObject.SetActive(true);
                ScenarioManager.FetchAllPeriodicalsAsync(OnPeriodicalQueryResults);
                // Shows the latest periodical already known, if any, while the fetch runs;
                // DisplayPeriodical also hides the loading panel.
                DisplayLatestPeriodical();
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void DebugToggleAward(bool multiplayer)
        {
            ScenarioManager.PeriodicalAward oldAward = ScenarioManager.GetAwardForPeriodical(_displayedPeriodical.ObjectId, multiplayer);
            ScenarioManager.PeriodicalAward newAward;

            if (oldAward == ScenarioManager.PeriodicalAward.Mint)
            {
                newAward = ScenarioManager.PeriodicalAward.None;
            }
            else
            {
                // Steps the award to the next enum value, wrapping from Mint back to None.
                newAward = oldAward + 1;
            }

            ScenarioManager.SetAwardForPeriodical(_displayedPeriodical.ObjectId, newAward, multiplayer, false);
            // Attempts and undo use are reset alongside the new award, and the records are saved
            // once afterwards.
            ScenarioManager.SetNumberOfAttemptsForPeriodical(_displayedPeriodical.ObjectId, 0, multiplayer, false);
            ScenarioManager.SetUsedUndoForPeriodical(_displayedPeriodical.ObjectId, false, multiplayer, false);

            ScenarioManager.AwardRecords.Save();

            DisplayPeriodical(_displayedPeriodical);
        }

        public void PlayLocal()
        {
            Analytics.LogPeriodicalGamesPlayLocal(_displayedPeriodical);

            // Keeps the configured game data alive through the scene change started below.
            DontDestroyOnLoad(NewGameDataContainer.Instance);

            if (PlayerPrefsX.GetBool(GameConstants.ShowGameIntroKey, GameConstants.ShowGameIntroDefaultValue))
            {
                StartCoroutine(AnimatePlayLocal());
            }
            else
            {
                MenuController.PushViewController("Loading");
            }
        }

        IEnumerator AnimatePlayLocal()
        {
            PlayLocalButton.isEnabled = false;

            UIWidget[] widgets = GameObject.FindObjectsOfType<UIWidget>();

            // Fades every widget in the scene except NonFadeWidgets to transparent, then waits
            // that same duration before pushing the intro.
            foreach (UIWidget widget in widgets.Except(NonFadeWidgets))
            {
                HOTween.To(widget, GameConstants.FadeOutDuration, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInOutCubic));
            }

            yield return new WaitForSeconds(GameConstants.FadeOutDuration);

            MenuController.PushViewControllerAdditive("GameIntro");

            Listener.enabled = false;
        }

        public void PlayOnlineQuick()
        {
            Analytics.LogPeriodicalGamesPlayOnlineQuick(_displayedPeriodical);

            PlayerPrefsX.SetString(GameConstants.MultiplayerQuickPlayPeriodicalIDKey, _displayedPeriodical.ObjectId);
            MenuController.PushViewController("MultiplayerMenu");
        }

        public void PlayOnlineCustom()
        {
            Analytics.LogPeriodicalGamesPlayOnlineCustom(_displayedPeriodical);

            PlayerPrefsX.SetString(GameConstants.MultiplayerCustomGamePeriodicalIDKey, _displayedPeriodical.ObjectId);
            MenuController.PushViewController("MultiplayerMenu");
        }

        public void ShowNewer()
        {
            // Index 0 of OrderedPeriodicals is the newest, so newer means one step back in the
            // list.
            ShowAdjacent(-1);
        }

        public void ShowOlder()
        {
            ShowAdjacent(1);
        }

        public void ShowDLCStore()
        {
            MenuController.PushViewController("DLCStore");
        }

        public void ToggleAwardDisplay()
        {
            // Stays disabled for the whole flip so a second tap cannot start an overlapping
            // animation.
            ToggleAwardDisplayButton.isEnabled = false;
            StartCoroutine(AnimateToggleAwardDisplay());
        }

        IEnumerator AnimateToggleAwardDisplay()
        {
            float rotateHalfDuration = GameConstants.CardDrawFullCardAppearDuration * 0.8f;
            Quaternion halfRotation = Quaternion.AngleAxis(90, Vector3.up);

            // The first half of the flip turns the comic edge-on at 90 degrees about Y; the
            // content is swapped while it is edge-on, so the change is not seen.
            yield return StartCoroutine(HOTween.To(ComicTransform, rotateHalfDuration, new TweenParms().Prop("localRotation", halfRotation).Ease(EaseType.EaseInCubic)).WaitForCompletion());

            ComicTransform.localRotation = Quaternion.identity;

            _showingOnlineAward = !_showingOnlineAward;

            DisplayPeriodical(_displayedPeriodical);

            ComicTransform.localRotation = halfRotation;

            // Waits a frame plus a tenth of a second so the rebuilt view is drawn before the
            // second half turns it back to face front.
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(0.1f);

            yield return StartCoroutine(HOTween.To(ComicTransform, rotateHalfDuration, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(0, Vector3.up)).Ease(EaseType.EaseOutCubic)).WaitForCompletion());

            ToggleAwardDisplayButton.isEnabled = true;
        }

        private void ShowAdjacent(int offset)
        {
            int? currentIndex = ScenarioManager.FindIndexOfPeriodical(_displayedPeriodical.ObjectId);

            if (currentIndex.HasValue)
            {
                // Relies on UpdateButtons hiding Newer at index 0 and Older at the last index;
                // ElementAt throws for an index outside the list.
                Periodical p = ScenarioManager.OrderedPeriodicals.ElementAt(currentIndex.Value + offset);

                DisplayPeriodical(p);
                UpdateButtons();
            }
        }

        private void UpdateButtons()
        {
            bool hasNewer = false;
            bool hasOlder = false;
            bool showPlayButtons = false;

            bool disableExpansions = false;

            if (_displayedPeriodical != null)
            {
                if (ScenarioManager.OrderedPeriodicals != null)
                {
                    int? i = ScenarioManager.FindIndexOfPeriodical(_displayedPeriodical.ObjectId);

                    if (i.HasValue)
                    {
                        // With four periodicals, index 0 shows only Older, index 3 only Newer, and
                        // index 1 or 2 shows both.
                        hasNewer = i.HasValue && i.Value > 0;
                        hasOlder = i.HasValue && i.Value < ScenarioManager.OrderedPeriodicals.Count() - 1;
                    }
                }

                // Without the required DLC the three play buttons are hidden and the expansions
                // button is shown instead.
                bool hasRequiredDLC = _displayedPeriodical.Scenario.HasRequiredDLC();
                showPlayButtons = hasRequiredDLC;
                disableExpansions = !hasRequiredDLC;
            }

            NewerButton.gameObject.SetActive(hasNewer);
            OlderButton.gameObject.SetActive(hasOlder);

            PlayLocalButton.gameObject.SetActive(showPlayButtons);
            PlayOnlineQuickButton.gameObject.SetActive(showPlayButtons);
            PlayOnlineCustomButton.gameObject.SetActive(showPlayButtons);
            GetExpansionsButton.gameObject.SetActive(disableExpansions);
        }

        private void DisplayLatestPeriodical()
        {
            if (ScenarioManager.LatestPeriodical != null)
            {
                DisplayPeriodical(ScenarioManager.LatestPeriodical);
            }

            UpdateButtons();
        }

        private void DisplayPeriodical(Periodical periodical)
        {
            LoadingPanel.gameObject.SetActive(false);

            _displayedPeriodical = periodical;

            SelectedPeriodicalView.gameObject.SetActive(true);

            bool hasLocalAward = ScenarioManager.GetAwardForPeriodical(periodical.ObjectId, false) != ScenarioManager.PeriodicalAward.None;
            bool hasOnlineAward = ScenarioManager.GetAwardForPeriodical(periodical.ObjectId, true) != ScenarioManager.PeriodicalAward.None;

            ToggleAwardDisplayButton.gameObject.SetActive(hasLocalAward && hasOnlineAward);

            // With only an online award it shows online; with only a local one, or none, it shows
            // local; with both it keeps the current choice, which ToggleAwardDisplay flips.
            _showingOnlineAward = hasOnlineAward && (_showingOnlineAward || !hasLocalAward);

            SelectedPeriodicalView.ConfigureWithPeriodical(periodical, _showingOnlineAward);

            Scenario scenario = periodical.Scenario;
            NewGameDataContainer data = NewGameDataContainer.Instance;
            // The container is created when absent, so the play actions find one configured for
            // the shown scenario.
            if (data == null)
            {
                data = NewGameDataContainer.CreateInstance(false);
            }
            data.ConfigureWithScenario(scenario);
            data.PeriodicalObjectID = periodical.ObjectId;

            // Always removes the first child, so the loop ends only as destroyed children leave
            // the grid's hierarchy.
            while (HeroGrid.transform.childCount > 0)
            {
                Transform child = HeroGrid.transform.GetChild(0);
                NGUITools.Destroy(child);
            }

            foreach (string heroId in data.HeroIdentifiers)
            {
                string promoIdentifier = null;

                // Heroes without a promo entry keep a null promo id, which makes the cell use the
                // standard character art.
                if (data.PromoIdentifiers.ContainsKey(heroId))
                {
                    promoIdentifier = data.PromoIdentifiers[heroId];
                }

                GameObject heroButton = NGUITools.AddChild(HeroGrid.gameObject, HeroCellPrefab);

                PeriodicalHeroCell cell = heroButton.GetComponent<PeriodicalHeroCell>();

                cell.ConfigureWithHero(heroId, promoIdentifier);
            }

            HeroGrid.repositionNow = true;

            UpdateButtons();
        }

        private void OnPeriodicalQueryResults(IEnumerable<Periodical> periodicals)
        {
            Debug.Log("OnPeriodicalQueryResults: " + periodicals.Count());

            // Only fills the view if nothing is displayed, so a periodical the player is already
            // viewing is not replaced; the buttons are refreshed either way since the list may
            // have changed.
            if (_displayedPeriodical == null)
            {
                DisplayLatestPeriodical();
            }

            UpdateButtons();
        }
    }
}
