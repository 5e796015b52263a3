/*
 * Gathers the view's timing values, preference keys with their defaults, sound identifiers,
 * external links and UI colors into one static class. Most timing properties are worked out again
 * on every read. Each one scales a canonical duration in seconds by a multiplier, which is the
 * stored preference plus 0.5, or the fixed fast-forward factor while the game view reports fast
 * forwarding. Animation timings scale linearly, while prompt text and full-card timings scale by
 * the square of the multiplier and switch to a near-endless value at the top setting. Nothing is
 * cached, so preference changes take effect on the next read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq;

namespace Handelabra.Sentinels.View
{
	public static class GameConstants
	{
        /// <summary>
        /// With the default text setting the multiplier is 1.0, so this is 2 * 1.0² = 2 seconds. At
        /// the top setting tap-to-continue is allowed, so it becomes 9999999 and effectively never
        /// elapses.
        /// </summary>
        public static float PromptDuration
        {
            get
            {
                return GetPromptTextDuration(CannonicalPromptDuration, true);
            }
        }

        /// <summary>
        /// Scaled like the other animation timings from a canonical 1.0, giving 1.0 at default
        /// speed and 0.3 while fast forwarding.
        /// </summary>
        public static float ChangeHPAnimationFractionPerSecond
        {
            get
            {
                return GetAnimationDuration(1.0f);
            }
        }

        /// <summary>
        /// Full-card show times use their own preference and square the multiplier: 4 * 1.0² = 4
        /// seconds by default, 4 * 0.3² = 0.36 while fast forwarding, and 9999999 at the top
        /// setting.
        /// </summary>
        public static float CardPlayFullCardShowDuration
        {
            get
            {
                return GetFullCardDuration(4.0f);
            }
        }

        /// <summary>
        /// Appear and disappear times scale linearly with the animation-speed setting, so at
        /// default they stay 0.5 seconds and drop to 0.15 while fast forwarding.
        /// </summary>
        public static float CardPlayFullCardAppearDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        public static float CardPlayFullCardDisappearDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        public static float FadeInDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        public static float FadeOutDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        /// <summary>
        /// Draw timings mirror the play timings through the same helpers, but they are separate
        /// properties, so changing one pair's canonical value leaves the other pair as it is.
        /// </summary>
        public static float CardDrawFullCardShowDuration
        {
            get
            {
                return GetFullCardDuration(4.0f);
            }
        }

        public static float CardDrawFullCardAppearDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        public static float CardDrawFullCardDisappearDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        public static float PageTurnDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        public static float AnimatedWidgetDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        /// <summary>
        /// This is 0.3 seconds at default speed and 0.09 while fast forwarding.
        /// </summary>
        public static float ShowFullCardAppearDuration
        {
            get
            {
                return GetAnimationDuration(0.3f);
            }
        }

        /// <summary>
        /// A delay that still follows the animation-speed setting and fast forwarding; it is 0.2
        /// seconds at default.
        /// </summary>
        public static float PanelRotationDelay
        {
            get
            {
                return GetAnimationDuration(0.2f);
            }
        }

        public static float CardHighlightDuration
        {
            get
            {
                return GetAnimationDuration(0.3f);
            }
        }

        public static float DialogAppearDuration
        {
            get
            {
                return GetAnimationDuration(0.3f);
            }
        }

        public static float DialogDisappearDuration
        {
            get
            {
                return GetAnimationDuration(0.3f);
            }
        }

        public static float YesNoDialogButtonFadeDuration
        {
            get
            {
                return GetAnimationDuration(0.25f);
            }
        }

        public static float FlipDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        /// <summary>
        /// Its canonical 1.0 is twice FadeInDuration's, so the two keep a 2:1 ratio at every speed
        /// setting.
        /// </summary>
        public static float PanelFadeDuration
        {
            get
            {
                return GetAnimationDuration(1.0f);
            }
        }

        public static float TutorialPopupAppearDuration
        {
            get
            {
                return GetAnimationDuration(0.3f);
            }
        }

        public static float TutorialPopupDisappearDuration
        {
            get
            {
                return GetAnimationDuration(0.3f);
            }
        }

        /// <summary>
        /// Read from preferences on every access, so toggling the setting applies on the next read
        /// without any reload.
        /// </summary>
        public static bool AnimatedDealDamage
        {
            get
            {
                return PlayerPrefsX.GetBool(GameConstants.AnimatedDealDamageKey, GameConstants.AnimatedDealDamageDefaultValue);
            }
        }

        public static bool AnimatedDealDamageModifiers
        {
            get
            {
                return PlayerPrefsX.GetBool(GameConstants.AnimatedDealDamageModifiersKey, GameConstants.AnimatedDealDamageModifiersDefaultValue);
            }
        }

        /// <summary>
        /// Passes allowTapToContinue false, so at the top text setting this stays finite: 1.0 *
        /// 1.5² = 2.25 seconds instead of 9999999.
        /// </summary>
        public static float DealDamageInitialDisplayDuration
        {
            get
            {
                return GetPromptTextDuration(1.0f, false);
            }
        }

        public static float DealDamageModifierAnimationDuration
        {
            get
            {
                return GetAnimationDuration(0.5f);
            }
        }

        public static float DealDamageModifierDisplayDuration
        {
            get
            {
                return GetPromptTextDuration(1.0f, false);
            }
        }

        /// <summary>
        /// Unlike the initial and modifier displays, tap-to-continue is allowed here, so the top
        /// text setting returns 9999999; the default is 1.5 * 1.0² = 1.5 seconds.
        /// </summary>
        public static float DealDamageEndingDisplayDuration
        {
            get
            {
                return GetPromptTextDuration(1.5f, true);
            }
        }

        /// <summary>
        /// A fixed value, unaffected by any speed preference or by fast forwarding.
        /// </summary>
        public static float DealDamagePanelHideDelay
        {
            get
            {
                return 0.2f;
            }
        }

        /// <summary>
        /// Also fixed; unlike the other fades, it does not go through GetAnimationDuration.
        /// </summary>
        public static float FadeUpdateCardDuration
        {
            get
            {
                return 1.0f;
            }
        }

        /// <summary>
        /// Capped by the longest finite prompt time plus 0.2, which is 2 * 1.5² + 0.2 = 4.7
        /// seconds. At default the prompt is 2 seconds, giving 2.2. At the top setting
        /// PromptDuration is 9999999, so the 4.7 cap applies.
        /// </summary>
        public static float FastForwardButtonDelay
        {
            get
            {
                float promptDuration = PromptDuration;
                return Mathf.Min(promptDuration + 0.2f, GameConstants.GetPromptTextCalculation(GameConstants.CannonicalPromptDuration, GameConstants.MaximumPromptDurationMultiplier) + 0.2f);
            }
        }

        /// <summary>
        /// The stored setting is offset by 0.5, so the default of 0.5 gives a multiplier of 1.0 and
        /// returns the canonical duration unchanged. A stored 1.0 gives 1.5, so a 0.5-second fade
        /// takes 0.75 seconds. Fast forwarding replaces the preference with FastForwardDuration,
        /// and SuperSlowMotionFactor is applied last.
        /// </summary>
        private static float GetAnimationDuration(float canonicalDuration)
        {
            float value = PlayerPrefsX.GetFloat(GameConstants.AnimationSpeedKey, GameConstants.AnimationSpeedDefaultValue) + 0.5f;
            // The null check lets these timings be read when no game view instance exists; they
            // then fall back to the preference alone.
            if (UIGameView.Instance != null && UIGameView.Instance.IsFastForwarding)
            {
                value = GameConstants.FastForwardDuration;
            }
            return canonicalDuration * value * GameConstants.SuperSlowMotionFactor;
        }

        // if allowTapToContinue is true, manual duration is fixed at maximum if it's set to max
        public static float GetPromptTextDuration(float canonicalDuration, bool allowTapToContinue = true)
        {
            // The default TextDuration of 0.5 plus the offset gives 1.0, so prompts keep their
            // canonical length unless the player changes the setting.
            float value = PlayerPrefsX.GetFloat(GameConstants.TextDurationKey, GameConstants.TextDurationDefaultValue) + 0.5f;
            // Fast forwarding gives 0.3, which is below the maximum, so prompts then take
            // canonical * 0.09, for example 0.18 seconds for the 2-second prompt.
            if (UIGameView.Instance != null && UIGameView.Instance.IsFastForwarding)
            {
                value = GameConstants.FastForwardDuration;
            }
            // If duration is set to max, but we aren't allowing tap-to-continue from a prompt
            if (value >= MaximumPromptDurationMultiplier && !allowTapToContinue)
            {
                return GetPromptTextCalculation(canonicalDuration, value);
            }
            // Both checks treat a multiplier exactly equal to the maximum as the top setting,
            // since the first uses >= and this one uses <.
            return (value < GameConstants.MaximumPromptDurationMultiplier) ? GetPromptTextCalculation(canonicalDuration, value) : 9999999f;
        }

        /// <summary>
        /// Squaring makes the setting non-linear: 1.0 leaves the canonical value as it is, 0.3
        /// scales it to 0.09, and 1.5 scales it by 2.25.
        /// </summary>
        private static float GetPromptTextCalculation(float canonicalDuration, float manualDuration)
        {
            
            float promptMultiplier = manualDuration * manualDuration;
            return canonicalDuration * promptMultiplier;
        }

        /// <summary>
        /// Uses the same offset-and-square scheme as prompt text, but with its own preference and
        /// no tap-to-continue option. Its threshold is the literal 1.5, not
        /// MaximumPromptDurationMultiplier, so changing that field does not move this cutoff.
        /// </summary>
        private static float GetFullCardDuration(float canonicalDuration)
        {
            float value = PlayerPrefsX.GetFloat(GameConstants.FullCardDurationKey, GameConstants.FullCardDurationDefaultValue) + 0.5f;
            if (UIGameView.Instance != null && UIGameView.Instance.IsFastForwarding)
            {
                value = GameConstants.FastForwardDuration;
            }
            return (value < 1.5) ? canonicalDuration * (value * value) : 9999999f;
        }

        /// <summary>
        /// Stores the enum as its underlying int so that GetKeyboardHintPolicy can cast it back.
        /// </summary>
        public static void SetKeyboardHintPolicy(KeyboardHintPolicy value)
        {
            PlayerPrefsX.SetInt(GameConstants.KeyboardHintPolicyKey, (int)value);
        }

        /// <summary>
        /// A missing key yields the default, Some. A stored int is cast straight to the enum with
        /// no check that it names a defined member.
        /// </summary>
        public static KeyboardHintPolicy GetKeyboardHintPolicy()
        {
            int index = PlayerPrefsX.GetInt(GameConstants.KeyboardHintPolicyKey, (int)GameConstants.KeyboardHintPolicyDefaultValue);
            return (KeyboardHintPolicy)index;
        }

        /// <summary>
        /// const values are compiled into each caller, whereas the static fields below can be
        /// reassigned at run time and are read fresh each time.
        /// </summary>
        public const float MultiplayerRandomizeTimeout = 5.0f;
        public const float AfkTimeLimit = 30f;
        /// <summary>
        /// Replaces the preference-derived multiplier in all three duration helpers while fast
        /// forwarding, so animation times become 0.3 of canonical and squared text and card times
        /// become 0.09.
        /// </summary>
        public static float FastForwardDuration = 0.3f;
        public static float BlockingTextShowDelay = 0.3f;
        public static float DeckBrowserChangeDuration = 0.3f;
        public static float DeckBrowserFadeInDuration = 0.3f;
        public static float SingleClickDelay = 0.35f;
        /// <summary>
        /// Base value for PromptDuration and for the cap in FastForwardButtonDelay.
        /// </summary>
        public static float CannonicalPromptDuration = 2f;
        /// <summary>
        /// A multiplier at or above this counts as prompt text set to maximum; the full-card helper
        /// compares against its own literal instead.
        /// </summary>
        public static float MaximumPromptDurationMultiplier = 1.5f;

		public static string SaveGameFilenamePrefix = "save-";
		public static string EndGameFilenamePrefix = "EndGame-";
		public static string UndoFilenamePrefix = "undo-";
		public static string LogFilename = "log.txt";
		public static string LogCopyFilename = "log-copy.txt";
		public static string SaveGameSuffix = ".dat";
		public static string ContinueFilename = "ContinueGame";

		/// <summary>
		/// These key strings are what the preference store saves values under, so renaming one
		/// leaves values already saved under the old name unread.
		/// </summary>
		public static string ContinuePlayerPrefsKey = "ContinueGameFile";
        public static string DeckBrowserIdentifierKey = "DeckBrowserIdentifier";
		public static string TrelloUsernameKey = "TrelloUsername";

		public static string MusicVolumeKey = "MusicVolume";
		public static float MusicVolumeDefaultValue = 1.0f;
        public static string EffectsVolumeKey = "EffectsVolume";
        public static float EffectsVolumeDefaultValue = 1.0f;
        public static string TextChatSoundEffectsKey = "TextChatSoundEffects";
        public static bool TextChatSoundEffectsDefaultValue = true;
        public static string VotingSoundEffectsKey = "VotingSoundEffects";
        public static bool VotingSoundEffectsDefaultValue = true;
        public static string LeaveJoinSoundEffectsKey = "LeaveJoinSoundEffects";
        public static bool LeaveJoinSoundEffectsDefaultValue = true;

        public static string UsePageFlipTransitionKey = "UsePageFlipTransition";
        public static bool UsePageFlipDefaultValue = true;
        public static string LoadEnvironmentKey = "LoadEnvironment";

		/// <summary>
		/// Each duration default of 0.5 is offset by 0.5 in the helpers, giving a multiplier of
		/// 1.0, so the defaults reproduce the canonical timings.
		/// </summary>
		public static string AnimationSpeedKey = "AnimationSpeed";
		public static float AnimationSpeedDefaultValue = 0.5f;
        public static string TextDurationKey = "TextDuration";
        public static float TextDurationDefaultValue = 0.5f;
        public static string FullCardDurationKey = "FullCardDuration";
        public static float FullCardDurationDefaultValue = 0.5f;

        public static string AutoDrawKey = "AutoDraw";
        public static bool AutoDrawDefaultValue = true;

        public static string AutoGainHPOrderKey = "AutoGainHPOrder";
        public static bool AutoGainHPOrderDefaultValue = true;

        public static string AutoDiscardHandKey = "AutoDiscardHand";
        public static bool AutoDiscardHandDefaultValue = true;

        public static string OpenHandsKey = "OpenHands";
        public static bool OpenHandsDefaultValue = false;

        public static string VotingStyleKey = "VotingStyle";
        /// <summary>
        /// Nested inside the static class, so other code refers to it as GameConstants.VotingStyle.
        /// </summary>
        public enum VotingStyle
        {
            Unanimous,
            Majority,
            Plurality
        }
        public static VotingStyle VotingStyleDefaultValue = VotingStyle.Majority;

        public static string NumberOfPublicPlayersKey = "NumberOfPublicPlayers";
        public static int NumberOfPublicPlayersDefaultValue = 4;

        public static string HasCompletedTutorialKey = "HasCompletedTutorial";
        public static bool HasCompletedTutorialDefaultValue = false;

        public static string IsPlayingTutorialKey = "IsPlayingTutorial";
        public static bool IsPlayingTutorialDefaultValue = false;

        public static string ShowGameIntroKey = "ShowGameIntro";
        public static bool ShowGameIntroDefaultValue = true;

        public static string ForceAndroidMouseKey = "ForceAndroidMouse";
        public static bool ForceAndroidMouseDefaultValue = false;

        public static string FullScreenKey = "FullScreen";
        public static bool FullScreenDefaultValue = true;
        public static string ScreenResolutionWidthKey = "ScreenResolutionWidth";
        public static string ScreenResolutionHeightKey = "ScreenResolutionHeight";

        public static string DemoDurationKey = "DemoDuration";
        public static float DemoDurationDefaultValue = 600f;

        public static string AnimatedDealDamageKey = "AnimatedDealDamage";
        public static bool AnimatedDealDamageDefaultValue = true;

        public static string AnimatedDealDamageModifiersKey = "AnimatedDealDamageModifiers";
        public static bool AnimatedDealDamageModifiersDefaultValue = true;

        public static string ExpansionInfoHasBeenShownKeySuffix = "ExpansionInfoHasBeenShown";
        public static string VariantCheatCodeEnteredKeySuffix = "CheatCodeEntered";

        public static string KeyboardHintPolicyKey = "KeyboardHintPolicy";
        public static KeyboardHintPolicy KeyboardHintPolicyDefaultValue = KeyboardHintPolicy.Some;


        public static string MultiplayerOverridePlayerNameKey = "OverridePlayerName";
        public static string MultiplayerOverrideServerAddressKey = "OverrideServerAddress";
        public static string MultiplayerProfileColorKey = "ProfileColor";
        public static string MultiplayerProfileImageKey = "ProfileImage";
        public static string MultiplayerLastRoomNameKey = "LastRoomName";
        public static string MultiplayerLastRoomHeroIdentifiersKey = "LastRoomHeroIdentifiers";

        public static string MultiplayerPublicBetaAgreedKey = "MultiplayerPublicBetaAgreedKey";

        public static string MultiplayerChatWindowWidthKey = "ChatWidth";
        public static string MultiplayerChatWindowHeightKey = "ChatHeight";
        public static string MultiplayerChatWindowXKey = "ChatX";
        public static string MultiplayerChatWindowYKey = "ChatY";

        public static string MultiplayerQuickPlayPeriodicalIDKey = "QuickPlayPeriodicalID";
        public static string MultiplayerCustomGamePeriodicalIDKey = "CustomGamePeriodicalID";

        /// <summary>
        /// Fixed, and not scaled by the animation-speed setting or fast forwarding.
        /// </summary>
        public static float MusicFadeOutTime = 2f;


        public static string MusicCategory = "Music";
        public static string MainMenuMusicID = "MainMenu";
        public static string EndGameDefeatMusicID = "EndGame-Defeat";
        public static string EndGameVictoryMusicID = "EndGame-Victory";
        /// <summary>
        /// Its text matches the start of the defeat and victory IDs and also EndGameFilenamePrefix,
        /// but each is a separate field, so editing one leaves the others unchanged.
        /// </summary>
        public static string EndGameMusicPrefix = "EndGame-";

        public static string EffectsCategory = "Effects";
        public static string SelectSoundID = "Select";
        public static string ErrorSoundID = "Error";
        public static string VoteSoundID = "Vote";
        public static string SuggestSoundID = "Suggest";
        public static string TextChatIncomingSoundID = "TextChatIncoming";
        public static string TextChatOutgoingSoundID = "TextChatOutgoing";
        public static string GameStartSoundID = "GameStart";
        public static string JoinedSoundID = "Joined";
        public static string LeftSoundID = "Left";
        public static string ReadySoundID = "Ready";

        public static string NewGameSoundID = "NewGame";

        /// <summary>
        /// Reuses the incoming text-chat sound's ID, so the tutorial popup and incoming chat play
        /// the same sound.
        /// </summary>
        public static string TutorialPopupSoundID = "TextChatIncoming";

        // Text
        public static string PretendPromptText = "Calculating...";

        // Links
        public static string GoogleStoreURL = @"https://play.google.com/store/apps/details?id=com.handelabra.Sentinels";
        public static string GoogleMarketURL = @"market://details?id=com.handelabra.Sentinels";
        public static string AmazonStoreURL = @"http://www.amazon.com/gp/mas/dl/android?p=com.handelabra.Sentinels";
        public static string AmazonMarketURL = @"amzn://apps/android?p=com.handelabra.Sentinels";
        public static string AppleStoreURL = @"https://itunes.apple.com/us/app/sentinels-of-the-multiverse/id923772792?ls=1&mt=8";
        public static string AppleStoreID = "923772792";
        public static string AppleStoreAffiliateToken = "YOUR_AFFILIATE_TOKEN";
        public static string WebsiteURL = "http://cardgame-digital.example";
        public static string WebsiteFullGameURL = "http://cardgame-digital.example/buyfullgame.html";
        public static string SteamStoreURL = "https://store.steampowered.com/app/337150";
        public static uint SteamFullGameAppID = 337150;

        public static uint SteamAppID = 337150;

        /// <summary>
        /// Multiplies only GetAnimationDuration results, so prompt-text and full-card timings
        /// ignore it; at 1 it changes nothing.
        /// </summary>
        private static float SuperSlowMotionFactor = 1f;


        // colors
        public static Color HeroBackgroundColor = HexColor.HexToRGB("ffd800");
        public static Color EnvironmentBackgroundColor = HexColor.HexToRGB("64bc46");
        public static Color VillainBackgroundColor = HexColor.HexToRGB("3e64af");
        public static Color DecisionListDefaultButtonColor = HexColor.HexToRGB("3991B5");
        public static Color DecisionListSkipButtonColor = HexColor.HexToRGB("960018");
        public static Color DecisionListChooseForMeButtonColor = HexColor.HexToRGB("228B22");
        public static Color RedButtonColor = HexColor.HexToRGB("FF0000");
        public static Color RedButtonHoverColor = HexColor.HexToRGB("FF6565");
        public static Color RedButtonPressedColor = HexColor.HexToRGB("C40000");
        public static Color GreenButtonColor = HexColor.HexToRGB("00C600");
        public static Color GreenButtonHoverColor = HexColor.HexToRGB("00FF00");
        public static Color GreenButtonPressedColor = HexColor.HexToRGB("009F00");
        /// <summary>
        /// Looking up a DamageType missing from this table with the indexer throws
        /// KeyNotFoundException, while TryGetValue returns false instead.
        /// </summary>
        public static Dictionary<DamageType, Color> DamageTypeColors = new Dictionary<DamageType, Color>()
        {
            { DamageType.Energy, HexColor.HexToRGB("20DDFF") },
            { DamageType.Infernal, HexColor.HexToRGB("F1457E") },
            { DamageType.Fire, HexColor.HexToRGB("FF8000") },
            { DamageType.Melee, HexColor.HexToRGB("D50000") },
            { DamageType.Cold, HexColor.HexToRGB("C3F6FE") },
            { DamageType.Lightning, HexColor.HexToRGB("FEF27D") },
            { DamageType.Radiant, HexColor.HexToRGB("6B6B6B") },
            { DamageType.Psychic, HexColor.HexToRGB("A748FA") },
            { DamageType.Sonic, HexColor.HexToRGB("FCF2B9") },
            { DamageType.Toxic, HexColor.HexToRGB("005B81") },
            { DamageType.Projectile, HexColor.HexToRGB("97D800") }
        };
        public static Color DamageIncreaseTopColor = HexColor.HexToRGB("7CE259");
        public static Color DamageIncreaseBottomColor = HexColor.HexToRGB("05853F");
        public static Color DamageReduceTopColor = HexColor.HexToRGB("FF0E19");
        public static Color DamageReduceBottomColor = HexColor.HexToRGB("A00E11");
        public static Color DamageUnchangedTopColor = HexColor.HexToRGB("FFF402");
        public static Color DamageUnchangedBottomColor = HexColor.HexToRGB("FF9B00");
        public static Color DamageDisabledTopColor = HexColor.HexToRGB("DBDBDB");
        public static Color DamageDisabledBottomColor = HexColor.HexToRGB("DBDBDB");
        public static Color DamageNormalOutlineColor = HexColor.HexToRGB("000000");
        public static Color DamageIrreducibleOutlineColor = HexColor.HexToRGB("D92CE2");
        /// <summary>
        /// These DateTime values are built with the year-month-day constructor, so their Kind is
        /// Unspecified and they compare without any time-zone conversion.
        /// </summary>
        public static Dictionary<string, DateTime> VariantCheatAvailableDates = new Dictionary<string, DateTime>() {
            { "TheEternalHakaCharacter", new DateTime(2015, 12, 25) },
            { "TheScholarOfTheInfiniteCharacter", new DateTime(2015, 12, 25) }
        };
    }
}
