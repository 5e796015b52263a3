/*
 * Holds the inspector-assigned references that the game view uses for its layouts, panels, dialogs
 * and card prefabs, together with runtime-only state for decisions, tutorial mode and remote undo
 * votes. Its methods build scripted game setups in pairs. Each Pre_ method constructs a Game from
 * turn taker identifiers and places cards before the game starts. The matching Post_ method, where
 * one is shown, changes the running game through the GameController member, so it relies on that
 * member already being set. A set of small helpers wraps Game and TurnTaker calls that put cards
 * into play, hand or trash, stack decks, adjust hit points and choose the active turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Parse;
using System.IO;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public partial class UIGameView : MonoBehaviour
	{
#region Variables

        /// <summary>
        /// Both maps are keyed by string, and heroPanels is a separate dictionary from
        /// characterPanels, so a panel stored in one is not found through the other.
        /// </summary>
        public Dictionary<string, UICharacterPanel> characterPanels = new Dictionary<string, UICharacterPanel>();
        public Dictionary<string, UICharacterPanel> heroPanels = new Dictionary<string, UICharacterPanel>();

        public TextAsset TutorialJSON;
	    public UITutorialPanel TutorialPanel;
	    public UIButton StopTutorialButton;
	    public GameObject AnimatedArrowSingleClickPrefab;
	    public GameObject AnimatedArrowDoubleClickPrefab;
        public GameObject AnimatedArrowDragUpPrefab;
	    public GameObject ActiveArrow;
	    /// <summary>
	    /// NonSerialized keeps Unity from saving or showing these public and private fields, so
	    /// they start at their default values at runtime rather than taking values from the scene.
	    /// </summary>
	    [NonSerialized] public bool IsTutorialMode;
	    [NonSerialized] private TutorialDataModel _tutorialDataModel;
	    [NonSerialized] private bool _tutorialAllowTemporaryHideButton;

		private static UIGameView _instance;

		[NonSerialized]
		private StreamWriter LogFileOutput;

		public FeedbackPanelController FeedbackPanel;

		public Camera UICamera;
		public UIRoot GameRoot;

		/// <summary>
		/// Each hero, villain and environment layout has its own field for three, four and five
		/// players, and the four fields below hold layouts of the same types.
		/// </summary>
		public UIHeroLayout HeroLayout3Players;
		public UIHeroLayout HeroLayout4Players;
		public UIHeroLayout HeroLayout5Players;

		public UIVillainLayout VillainLayout3Players;
		public UIVillainLayout VillainLayout4Players;
		public UIVillainLayout VillainLayout5Players;

		public UIEnvironmentLayout EnvironmentLayout3Players;
		public UIEnvironmentLayout EnvironmentLayout4Players;
		public UIEnvironmentLayout EnvironmentLayout5Players;

		/// <summary>
		/// currentView is typed as the shared UITurnTakerLayout base, so it can hold any of the
		/// three layout kinds.
		/// </summary>
		public UITurnTakerLayout currentView;
		public UIHeroLayout heroLayout;
		public UIVillainLayout villainLayout;
		public UIEnvironmentLayout environmentLayout;

		public GameObject StatusText;

	    [NonSerialized] private Rect decisionWindowRect;

		public UIDecisionWindow decisionWindow;
		public UIPowerConfirmDialog powerConfirmDialog;

		public GameObject HeroDetailPopupPrefab;
		public UIHeroDetailPopup heroDetailPopup;

		public UIHudBar hudBar;

		public UIPromptDisplay promptDisplay;

		public UIShowCardsWindow showCardsWindow;

		public UIYesNoDialog yesNoDialog;

        public UIUndoDialog UndoDialog;

	    public HelpPanel HelpPanel;
	    public UIPanel HelpPanelContainer;

		public UIEffectListPanel EffectListPanel;

		public UIPanel MenuPanel;

		public UICharacterPanel villainPanel;
		public UICharacterPanel environmentPanel;

		public Transform FullHeroCharacterCardPrefab;
		public Transform FullHeroCardPrefab;
		public Transform FullVillainCharacterCardPrefab;
		public Transform FullVillainCardPrefab;
		public Transform FullEnvironmentCardPrefab;

		public Transform SmallHeroCardPrefab;
		public Transform SmallHeroHPCardPrefab;
		public Transform SmallVillainCardPrefab;
		public Transform SmallVillainHPCardPrefab;
		public Transform SmallEnvironmentCardPrefab;
		public Transform SmallEnvironmentHPCardPrefab;
		public Transform SmallCharacterHPCardPrefab;
		public Transform SmallCardFlippedPrefab;

		public Transform AbilityCardBodyItemPrefab;
		public Transform PowerCardBodyItemPrefab;
		public Transform CardBodyBoxPrefab;
		public Transform HeroCardBodyBoxPrefab;

		public Transform CharacterPanelPrefab;

		public Transform DecisionListPrefab;

		public UIDamageTypeDialog DamageTypeDialog;

		public UIFullCardPanel FullCardPanel;
		public UIPanel TemporaryFullCardPanel;

        public GameObject relatedCardContainer;
	    public UIPanel relatedCardPanel;
	    private UICardView relatedCardView;

        public BookController BookController;

		[NonSerialized]
		private Stack<GameObject> _temporarilyHiddenDecisionDialogs = new Stack<GameObject>();
		public UIButton ShowHiddenDecisionDialogButton;

		[NonSerialized]
		private Stack<UIDecisionList> _decisionLists = new Stack<UIDecisionList>();

        /// <summary>
        /// Mapping RemoteUndo request ids to RemoteUndo objects
        /// </summary>
	    [NonSerialized]
	    private Dictionary<int, RemoteUndo> _remoteUndoVotes = new Dictionary<int, RemoteUndo>();

	    public UIButton ConfirmRestartButton;

	    public UIPanel ActionHintPanel;
		public UILabel ActionHintLabel;

        public GameObject InteractionBlocker;

	    public UISprite InteractionBlockerBlackSprite;

		public UIButton StartGameButton;

		public UIReassignHeroesPanel ReassignHeroesPanel;

        public GameObject PlayerMarkerPrefab;
        public UITextChatButton TextChatButton;

        public UIBlockingTextPanel BlockingTextPanel;

        [NonSerialized]
        private IEnumerable<UIDecisionPresentation> _mostRecentDecisionChooserList;
        /// <summary>
        /// If set, blocking text won't appear until this many seconds have passed since the last blocking text
        /// disappeared.
        /// </summary>
        [NonSerialized]
        private float? _blockingTextDelay;

        [NonSerialized]
        private UIDecisionPresentation _currentDecisionPresentation;

        [NonSerialized]
        private UIDecisionPresentation _heroDetailPopupDecisionPresentation;

        /// <summary>
        /// The timer enumerator and its nullable start time sit next to each other, and a null
        /// start time marks a timer that has no recorded start.
        /// </summary>
        [NonSerialized]
        private IEnumerator _decisionTimer;
        [NonSerialized]
        private float? _decisionTimerStart;

	    public UIFastForward FastForwarder;
	    /// <summary>
	    /// Keeping the Coroutine handle means the coroutine can later be passed to StopCoroutine.
	    /// </summary>
	    [NonSerialized] private Coroutine _showFastForwardSoon;

	    public UIResyncPanel ResyncPanel;

	    public GameObject MegaComputerIntervenePrefab;

        [NonSerialized]
        private bool _isRegisteredForBackButton;

	    public UIPanel DemoPanel;

	    public List<MonoBehaviour> VisibleForegroundElements = new List<MonoBehaviour>();
        #endregion

#region Methods

        /// <summary>
        /// When only identifiers are passed, the defaults give a non-advanced game with no promos
        /// and a random seed of 1.
        /// </summary>
        private Game MakeGame(IEnumerable<string> ttIdentifiers, bool isAdvanced = false, Dictionary<string, string> promos = null, int randomSeed = 1)
        {
            return new Game(ttIdentifiers, isAdvanced, promos, randomSeed);
        }

	    private void PutIntoPlay(Game game, string ttIdentifier, params string[] cardIdentifiers)
	    {
	        // The turn taker is looked up by identifier on every call, so each helper below
	        // depends on that identifier being present in the game's turn taker list.
	        game.FindTurnTaker(ttIdentifier).PutIntoPlay(cardIdentifiers);
	    }

	    private void PutInHand(Game game, string httIdentifier, params string[] cardIdentifiers)
	    {
	        // ToHero converts the found turn taker, so this helper only makes sense for hero
	        // identifiers, because hands belong to heroes here.
	        game.FindTurnTaker(httIdentifier).ToHero().PutInHand(cardIdentifiers);
	    }

	    /// <summary>
	    /// C# prefers this non-params overload when a single string is passed, so the call binds
	    /// here and then forwards a one-element array to the params version.
	    /// </summary>
	    private void PutInHand(Game game, string httIdentifier, string cardIdentifiers)
	    {
	        PutInHand(game, httIdentifier, new [] { cardIdentifiers });
	    }

	    private void PutInTrash(Game game, string httIdentifier, params string[] cardIdentifiers)
	    {
	        game.FindTurnTaker(httIdentifier).ToHero().PutInTrash(cardIdentifiers);
	    }

	    private void SetHitPoints(Game game, string ttIdentifier, int points)
	    {
            // The gap between the target and the current hit points decides what happens. For
            // example, a current value of 30 and a target of 25 give -5, so the card deals itself
            // 5 toxic damage.
            int damageAmount = points - game.FindTurnTaker(ttIdentifier).CharacterCard.HitPoints.Value;
            // Only a lowering of hit points is handled. A target equal to or above the current
            // value produces no damage and leaves hit points unchanged.
            if (damageAmount < 0)
            {
                game.FindTurnTaker(ttIdentifier).CharacterCard.TakeDamage(-1*damageAmount, game.FindTurnTaker(ttIdentifier).CharacterCard, DamageType.Toxic);
            }
	    }

        private void SetHitPoints(Game game, string ttIdentifier, string cardIdentifier, int points)
        {
            // Unlike the overload above, this sets the named card's hit points directly instead of
            // routing the change through damage, and it works in both directions.
            game.FindTurnTaker(ttIdentifier).FindCard(cardIdentifier).SetHitPoints(points);
        }

        private void StackDeck(Game game, string ttIdentifier, params string[] cardIdentifiers)
        {
            game.FindTurnTaker(ttIdentifier).StackDeck(cardIdentifiers);
        }

        private void StackBottomOfDeck(Game game, string ttIdentifier, params string[] cardIdentifiers)
        {
            // The extra true argument is the only difference from StackDeck above.
            game.FindTurnTaker(ttIdentifier).StackDeck(cardIdentifiers, true);
        }

        private void SetTurnTaker(Game game, string ttIdentifier)
        {
            TurnTaker tt = game.FindTurnTaker(ttIdentifier);
            // ElementAt(0) takes the turn taker's first phase, and LINQ throws if the sequence of
            // turn phases is empty.
            game.SetActiveTurnPhase(tt.TurnPhases.ElementAt(0));
        }

	    private Game Pre_ScrollView()
	    {
            Game game = new Game(new[] { "BaronBlade", "TheWraith", "Tempest", "Haka", "Megalopolis" });
	        HeroTurnTaker wraith = game.FindTurnTaker("TheWraith").ToHero();
	        // These cards are placed in the Game before it is returned, which is why these helpers
	        // take a Game instead of going through GameController.
	        wraith.PutIntoPlay("SmokeBombs", "StunBolt");
	        HeroTurnTaker tempest = game.FindTurnTaker("Tempest").ToHero();
	        tempest.PutIntoPlay("OtherworldlyResilience");
	        HeroTurnTaker haka = game.FindTurnTaker("Haka").ToHero();
	        haka.PutIntoPlay("TaMoko");
	        return game;
	    }

	    private void Post_ScrollView()
	    {
	        // Post_ methods look up controllers on the live game instead of taking a Game
	        // parameter.
	        TurnTakerController bb = GameController.FindVillainTurnTakerController();
	        bb.TurnTaker.StackDeck(new [] { "FleshRepairNanites", "DeviousDisruption" });
	        // First throws an InvalidOperationException if no card with this identifier is in
	        // play. The found card then takes 9 melee damage with the villain character card as
	        // the source.
	        GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay, true).First().TakeDamage(9, bb.CharacterCard, DamageType.Melee);
	        TurnTakerController env = GameController.FindEnvironmentTurnTakerController();
	        env.TurnTaker.StackDeck(new [] { "CrampedQuartersCombat" });
	    }

        #region RemoveUnnecessaryPreviewEntries
	    private Game Pre_RemoveUnnecessaryPreviewEntries()
	    {
	        // The hand and play setup here mirrors Pre_ScrollView, but it uses a different hero
	        // lineup and environment.
	        Game game = new Game(new[] { "BaronBlade", "Fanatic", "Legacy", "Haka", "InsulaPrimalis" });
	        HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
	        legacy.PutIntoPlay("SuperhumanDurability", "Fortitude", "InspiringPresence");
	        HeroTurnTaker fanatic = game.FindTurnTaker("Fanatic").ToHero();
	        fanatic.PutIntoPlay("Undaunted");
	        fanatic.PutInHand("DivineSacrifice");
	        return game;
	    }

	    private void Post_RemoveUnnecessaryPreviewEntries()
	    {
	        TurnTakerController bb = GameController.FindVillainTurnTakerController();
	        bb.TurnTaker.StackDeck(new[] { "FleshRepairNanites", "DeviousDisruption" });
	        // This repeats the 9-damage step from Post_ScrollView, so it also throws when no
	        // matching card is in play.
	        GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay, true).First().TakeDamage(9, bb.CharacterCard, DamageType.Melee);
	        TurnTakerController env = GameController.FindEnvironmentTurnTakerController();
	        // Only the environment card stacked onto its deck differs from Post_ScrollView.
	        env.TurnTaker.StackDeck(new[] { "ObsidianField" });
	    }
        #endregion // RemoveUnnecessaryPreviewEntries

        #region OrderAffectsOutcome
	    private Game Pre_OrderAffectsOutcome()
	    {
	        Game game = new Game(new[] { "BaronBlade", "Fanatic", "Legacy", "Tachyon", "InsulaPrimalis" });
	        HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
	        legacy.PutIntoPlay("SuperhumanDurability", "Fortitude", "SurgeOfStrength");
	        return game;
	    }

	    private void Post_OrderAffectsOutcome()
	    {
	        TurnTakerController bb = GameController.FindVillainTurnTakerController();
	        bb.TurnTaker.StackDeck(new[] {"PoweredRemoteTurret"});
	        // The same identifier is passed twice, which asks for two copies of that card to go
	        // into play.
	        bb.TurnTaker.PutIntoPlay("MobileDefensePlatform", "MobileDefensePlatform");
	    }
        #endregion // OrderAffectsOutcome

        #region DynamicAmountIfNoTarget
	    private Game Pre_DynamicAmountIfNoTarget()
	    {
	        Game game = new Game(new[] {"CitizenDawn", "Fanatic", "Legacy", "Tachyon", "InsulaPrimalis"});
	        // PutIntoPlay is called on the TurnTaker without ToHero, because putting cards into
	        // play does not need the hero conversion.
	        game.FindTurnTaker("Legacy").PutIntoPlay("InspiringPresence", "Fortitude");
	        return game;
	    }

	    private void Post_DynamicAmountIfNoTarget()
	    {
	        TurnTakerController citizenDawn = GameController.FindVillainTurnTakerController();
	        // Three cards are stacked in one call, and their order in the array decides their
	        // order in the deck.
	        citizenDawn.TurnTaker.StackDeck(new[] {"CitizenBlood", "CitizenSweat", "CitizenTears"});
	    }
        #endregion // DynamicAmountIfNoTarget

        #region DoubleRedirectPreview

	    private Game Pre_DoubleRedirectPreview()
	    {
	        Game game = new Game(new[] {"BaronBlade", "Ra", "Haka", "Tachyon", "InsulaPrimalis"});
	        // Ra gets one card in play and one in hand, while Tachyon gets a card in play, so both
	        // heroes have cards on the table from the start.
	        HeroTurnTaker ra = game.FindTurnTaker("Ra").ToHero();
	        ra.PutIntoPlay("ImbuedFire");
	        ra.PutInHand("FireBlast");
	        HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
	        tachyon.PutIntoPlay("SynapticInterruption");
	        return game;
	    }

        #endregion DoubleRedirectPreview

        #endregion // Methods
    }
}
