/*
 * Builds prepared game situations for testing the view. Each Pre_ method constructs a fresh Game
 * from an ordered list of deck identifiers, sometimes with a map that swaps in alternate character
 * cards. It then arranges hands, trashes, play areas, hit points or the current turn taker on that
 * game before returning it. Post_ methods work on GameController instead, so they can only run
 * once a game is live there. A Post_ method that shares its suffix with a Pre_ method completes
 * that scenario by stacking a deck, putting cards into play, turning cards face up or moving a
 * whole zone to the trash. Some scenarios have only one half.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.View;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Prepared game situations from UIGameView used for testing.
    /// </summary>
    public partial class UIGameView : MonoBehaviour
    {
        /// <summary>
        /// Sets up six decks, five of them with alternate character cards, then lowers hit points
        /// so the game starts with several characters near defeat.
        /// </summary>
        private Game Pre_PromoCharacters2()
        {
            // Keys must match identifiers in the deck list below; BaronBlade is overridden here
            // too, not just heroes. Dictionary.Add throws on a repeated key, so each identifier
            // can be overridden only once.
            Dictionary<string, string> heroCharacterCards = new Dictionary<string, string>();
            heroCharacterCards.Add("BaronBlade", "MadBomberBladeCharacter");
            heroCharacterCards.Add("Bunker", "GIBunkerCharacter");
            heroCharacterCards.Add("Tachyon", "TheSuperScientificTachyonCharacter");
            heroCharacterCards.Add("TheWraith", "RookCityWraithCharacter");
            heroCharacterCards.Add("Legacy", "YoungLegacyCharacter");

            // WagnerMarsBase has no entry in the map, so it keeps its default card.
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Tachyon",
                "Bunker",
                "TheWraith",
                "Legacy",
                "WagnerMarsBase"
            }, false, heroCharacterCards);

            // Hit points are changed on the returned Game object, before any controller runs it:
            // Bunker, Legacy and BaronBlade go to 1, Tachyon and TheWraith to 10.
            SetHitPoints(game, "Bunker", 1);
            SetHitPoints(game, "Tachyon", 10);
            SetHitPoints(game, "TheWraith", 10);
            SetHitPoints(game, "Legacy", 1);
            SetHitPoints(game, "BaronBlade", 1);

            return game;
        }

        /// <summary>
        /// Asks GameController for the villain rather than searching a Game by identifier, so it
        /// needs the live game set up by Pre_PromoCharacters2; the two identifiers are passed to
        /// StackDeck in this order.
        /// </summary>
        private void Post_PromoCharacters2()
        {
            TurnTakerController baron = GameController.FindVillainTurnTakerController();
            baron.TurnTaker.StackDeck(new string[] { "ElementalRedistributor", "PoweredRemoteTurret" });
        }

        /// <summary>
        /// Builds a game with no character overrides and puts three Bunker cards into its hand.
        /// </summary>
        private Game Pre_UnlockGIBunker()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "Bunker",
                "Tachyon",
                "TheWraith",
                "InsulaPrimalis"
            }, false);

            // Every hand and trash placement in this file goes through a HeroTurnTaker from
            // ToHero. Deck and play-area calls also work on a plain TurnTaker.
            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();

            bunker.PutInHand(new string[]
            {
                "RechargeMode",
                "UpgradeMode",
                "TurretMode"
            });

            return game;
        }

        /// <summary>
        /// Looks up Haka and gives it one card in hand, using the single-identifier overload of
        /// PutInHand.
        /// </summary>
        private Game Pre_UnlockMadBomberBlade()
        {
            Game game = new Game(new string[]
            {
                "CitizenDawn",
                "Haka",
                "Tachyon",
                "TheWraith",
                "InsulaPrimalis"
            }, false);

            HeroTurnTaker baron = game.FindTurnTaker("Haka").ToHero();
            baron.PutInHand("Rampage");

            return game;
        }

        /// <summary>
        /// Puts three cards into play for the villain of the live game in one call, after start
        /// rather than during setup.
        /// </summary>
        private void Post_UnlockMadBomberBlade()
        {
            TurnTakerController baron = GameController.FindVillainTurnTakerController();
            baron.TurnTaker.PutIntoPlay("CitizenBlood", "CitizenSweat", "CitizenTears");
        }

        /// <summary>
        /// Prepares four heroes at once: one card in play each for Ra and Legacy, a filled trash
        /// and one card in hand for Tachyon, and a card in hand plus damage for Fanatic.
        /// </summary>
        private Game Pre_UnlockCosmicOmnitron()
        {
            Game game = new Game(new string[]
            {
                "GrandWarlordVoss",
                "Ra",
                "Legacy",
                "Tachyon",
                "Fanatic",
                "InsulaPrimalis"
            }, false);

            HeroTurnTaker ra = game.FindTurnTaker("Ra").ToHero();
            ra.PutIntoPlay("ImbuedFire");

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            legacy.PutIntoPlay("InspiringPresence");

            HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
            // The trash receives seven identifiers through the array overload; the hand gets a
            // single card on the next call.
            tachyon.PutInTrash(new string[]
            {
                "AcceleratedAssault",
                "BlindingSpeed",
                "FleetOfFoot",
                "QuickInsight",
                "SuckerPunch",
                "SupersonicResponse",
                "SynapticInterruption"
            });
            tachyon.PutInHand("LightspeedBarrage");

            HeroTurnTaker fanatic = game.FindTurnTaker("Fanatic").ToHero();
            fanatic.PutInHand("WrathfulRetribution");
            // Fanatic's own character card is both the target and the source of this 15 fire
            // damage, so no other card takes part in dealing it.
            fanatic.CharacterCard.TakeDamage(15, fanatic.CharacterCard, DamageType.Fire);

            return game;
        }

        /// <summary>
        /// Runs on the live game; the two cards are put into play for whichever turn taker
        /// GameController reports as the villain.
        /// </summary>
        private void Post_UnlockCosmicOmnitron()
        {
            TurnTakerController voss = GameController.FindVillainTurnTakerController();
            voss.TurnTaker.PutIntoPlay("TcfStalwart", "TcfConqueror");
        }

        /// <summary>
        /// Gives TheVisionary two cards and AbsoluteZero one card in hand. Here PutInHand takes
        /// several identifiers as separate arguments rather than as an array.
        /// </summary>
        private Game Pre_ManyNextToCards()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "TheVisionary",
                "AbsoluteZero",
                "TheWraith",
                "InsulaPrimalis"
            }, false);

            HeroTurnTaker vision = game.FindTurnTaker("TheVisionary").ToHero();
            vision.PutInHand("WrestTheMind", "TwistTheEther");

            HeroTurnTaker absolute = game.FindTurnTaker("AbsoluteZero").ToHero();
            absolute.PutInHand("Impale");

            return game;
        }

        /// <summary>
        /// Uses the class's helpers that take the game plus an identifier instead of calling turn
        /// takers directly.
        /// </summary>
        private Game Pre_UsePowerOnSomeoneElsesTurn()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "AbsoluteZero",
                "TheWraith",
                "InsulaPrimalis"
            }, false);

            // Puts TheWraith's two cards into play in one helper call.
            PutIntoPlay(game, "TheWraith", "ThrowingKnives", "InfraredEyepiece");
            PutInHand(game, "Legacy", "HeroicInterception");

            SetHitPoints(game, "Legacy", 1);

            // SetTurnTaker runs after the other changes on the same game, making Legacy the
            // current turn taker.
            SetTurnTaker(game, "Legacy");

            return game;
        }

        /// <summary>
        /// Changes only Omnitron's hit points, setting them to 1; every other deck is left as the
        /// constructor built it.
        /// </summary>
        private Game Pre_DefeatOmnitron()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "Haka",
                "Fanatic",
                "Ra",
                "InsulaPrimalis"
            }, false);

            SetHitPoints(game, "Omnitron", 1);

            return game;
        }

        /// <summary>
        /// Uses the same five decks as Pre_DefeatOmnitron, but puts Haka's Taiaha into play instead
        /// of changing hit points.
        /// </summary>
        private Game Pre_SelectOnlyNonHeroTarget()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "Haka",
                "Fanatic",
                "Ra",
                "InsulaPrimalis"
            }, false);

            PutIntoPlay(game, "Haka", "Taiaha");

            return game;
        }

        /// <summary>
        /// Stacks two cards on the villain deck of the live game. The matching Pre_ method's list
        /// starts with Omnitron.
        /// </summary>
        private void Post_SelectOnlyNonHeroTarget()
        {
            TurnTakerController ozlym = GameController.FindVillainTurnTakerController();
            ozlym.TurnTaker.StackDeck(new string[] { "InterpolationBeam", "DisintegrationRay" });
        }

        /// <summary>
        /// Passes GameController.Game to the StackDeck helper, so it changes the running game
        /// rather than a newly built one. Its name matches Pre_UsePowerOnSomeoneElsesTurn.
        /// </summary>
        private void Post_UsePowerOnSomeoneElsesTurn()
        {
            StackDeck(GameController.Game, "BaronBlade", "PoweredRemoteTurret");
        }

        /// <summary>
        /// Moves all of Legacy's deck into Legacy's trash before the game starts. The cards stay in
        /// the trash rather than leaving the game.
        /// </summary>
        private Game Pre_DrawWillCauseReshuffle()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "Legacy",
                "Fanatic",
                "Ra",
                "InsulaPrimalis"
            }, false);

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            legacy.MoveAllCards(legacy.Deck, legacy.Trash);

            return game;
        }

        /// <summary>
        /// Gives Fanatic a single card in hand; no other deck is changed.
        /// </summary>
        private Game Pre_SacrosanctMartyr()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "Fanatic",
                "Legacy",
                "Ra",
                "InsulaPrimalis"
            }, false);

            HeroTurnTaker fanatic = game.FindTurnTaker("Fanatic").ToHero();
            fanatic.PutInHand("SacrosanctMartyr");

            return game;
        }

        /// <summary>
        /// Returns the constructed game with no changes; the scenario is set up entirely by
        /// Post_VisionaryInnatePowerWithNoCards.
        /// </summary>
        private Game Pre_VisionaryInnatePowerWithNoCards()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "TheVisionary",
                "Legacy",
                "Ra",
                "InsulaPrimalis"
            }, false);

            return game;
        }

        /// <summary>
        /// Runs on the live game's TheVisionary, so whatever hand it holds when this runs goes to
        /// its trash.
        /// </summary>
        private void Post_VisionaryInnatePowerWithNoCards()
        {
            HeroTurnTaker visionary = GameController.Game.FindTurnTaker("TheVisionary").ToHero();
            visionary.MoveAllCards(visionary.Hand, visionary.Trash);
        }

        /// <summary>
        /// Only Tachyon gets an alternate character card, passed as an inline dictionary.
        /// </summary>
        private Game Pre_SSTachyonLeakingRoom()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "Tachyon",
                "Legacy",
                "Ra",
                "RuinsOfAtlantis"
            }, false, new Dictionary<string, string>() { { "Tachyon", "TheSuperScientificTachyonCharacter" } });

            // FindTurnTaker is used without ToHero here because putting a card into play and
            // stacking a deck need only a plain TurnTaker.
            TurnTaker ruins = game.FindTurnTaker("RuinsOfAtlantis");
            ruins.PutIntoPlay("LeakingRoom");

            TurnTaker tachyon = game.FindTurnTaker("Tachyon");
            tachyon.StackDeck(new string[] { "NimbleStrike", "HypersonicAssault" });

            return game;
        }

        /// <summary>
        /// Puts two Tachyon cards and one Fanatic card into play, using plain TurnTaker lookups.
        /// </summary>
        private Game Pre_AmbiguousRedirect()
        {
            Game game = new Game(new string[]
            {
                "CitizenDawn",
                "Legacy",
                "Tachyon",
                "TheWraith",
                "Fanatic",
                "RuinsOfAtlantis"
            }, false);

            TurnTaker tachyon = game.FindTurnTaker("Tachyon");
            tachyon.PutIntoPlay("SynapticInterruption", "PushingTheLimits");

            TurnTaker fanatic = game.FindTurnTaker("Fanatic");
            fanatic.PutIntoPlay("Undaunted");

            return game;
        }

        /// <summary>
        /// Stacks a single card on CitizenDawn's deck in the live game, passed as a one-element
        /// array.
        /// </summary>
        private void Post_AmbiguousRedirect()
        {
            TurnTaker legacy = GameController.Game.FindTurnTaker("CitizenDawn");
            legacy.StackDeck(new string[] { "CitizenBlood" });
        }

        /// <summary>
        /// Puts four Bunker cards into play in one call, in the listed order.
        /// </summary>
        private Game Pre_BunkerOmniCannonUpdate()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Bunker",
                "Tachyon",
                "TheWraith",
                "Fanatic",
                "RuinsOfAtlantis"
            }, false);

            TurnTaker bunker = game.FindTurnTaker("Bunker");
            bunker.PutIntoPlay("AmmoDrop", "OmniCannon", "MaintenanceUnit", "TurretMode");

            return game;
        }

        /// <summary>
        /// Public, like its Post_ counterpart and the MadBomberBlade pair below, unlike the other
        /// setups in this class. AbsoluteZero starts at 1 hit point and as the current turn taker.
        /// </summary>
        public Game Pre_CharactersFlipping()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "AbsoluteZero",
                "Tachyon",
                "TheWraith",
                "RuinsOfAtlantis"
            }, false);

            SetHitPoints(game, "AbsoluteZero", 1);

            SetTurnTaker(game, "AbsoluteZero");

            return game;
        }

        /// <summary>
        /// Stacks one card on Omnitron's deck in the live game, found by identifier rather than
        /// through the villain search.
        /// </summary>
        public void Post_CharactersFlipping()
        {
            TurnTaker omni = GameController.Game.FindTurnTaker("Omnitron");
            omni.StackDeck(new string[] { "SedativeFlechettes" });
        }

        /// <summary>
        /// The override map replaces only BaronBlade's character card; the heroes keep their
        /// defaults.
        /// </summary>
        public Game Pre_MadBomberBladeCannotDealDamage()
        {
            Dictionary<string, string> heroCharacterCards = new Dictionary<string, string>() { { "BaronBlade", "MadBomberBladeCharacter" } };

            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Bunker",
                "Tachyon",
                "TheWraith",
                "RuinsOfAtlantis"
            }, false, heroCharacterCards);

            HeroTurnTaker wraith = game.FindTurnTaker("TheWraith").ToHero();
            wraith.PutInHand("ThroatJab");

            return game;
        }

        /// <summary>
        /// Stacks two cards on BaronBlade's deck in the live game, in the listed order.
        /// </summary>
        public void Post_MadBomberBladeCannotDealDamage()
        {
            TurnTaker baron = GameController.Game.FindTurnTaker("BaronBlade");
            baron.StackDeck(new string[] { "FleshRepairNanites", "HastenDoom" });
        }

        /// <summary>
        /// Uses only four decks and puts TheVisionary's Foresight into play before the game starts.
        /// </summary>
        private Game Pre_NoCardsToReveal()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "Tachyon",
                "TheVisionary",
                "InsulaPrimalis"
            }, false);

            HeroTurnTaker visionary = game.FindTurnTaker("TheVisionary").ToHero();
            visionary.PutIntoPlay("Foresight");

            return game;
        }

        /// <summary>
        /// Moves the whole deck of Tachyon, then of TheVisionary, into each one's own trash on the
        /// live game. Both decks are empty afterwards.
        /// </summary>
        private void Post_NoCardsToReveal()
        {
            TurnTaker omnitron = GameController.Game.FindTurnTaker("Tachyon");
            omnitron.MoveAllCards(omnitron.Deck, omnitron.Trash);
            TurnTaker visionary = GameController.Game.FindTurnTaker("TheVisionary");
            visionary.MoveAllCards(visionary.Deck, visionary.Trash);
        }

        /// <summary>
        /// Puts TrafficPileup into play from the Megalopolis deck. Tachyon's own character card
        /// deals 28 cold damage to itself.
        /// </summary>
        private Game Pre_TryToDrawCardWhenCannot()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Bunker",
                "TheVisionary",
                "Tachyon",
                "Megalopolis"
            }, false);

            TurnTaker megalopolis = game.FindTurnTaker("Megalopolis");
            megalopolis.PutIntoPlay("TrafficPileup");
            TurnTaker tachyon = game.FindTurnTaker("Tachyon");
            tachyon.CharacterCard.TakeDamage(28, tachyon.CharacterCard, DamageType.Cold);

            return game;
        }

        /// <summary>
        /// Overrides both TheWraith's and Tachyon's character cards. After that, HostageSituation
        /// goes into play, TheWraith takes 26 damage, two Bunker cards go to the trash and
        /// Tachyon's deck is stacked.
        /// </summary>
        private Game Pre_TryToPlayCardWhenCannot()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "TheWraith",
                "Tachyon",
                "Bunker",
                "Megalopolis"
            }, false, new Dictionary<string, string>() { { "TheWraith", "RookCityWraithCharacter" }, { "Tachyon", "TheSuperScientificTachyonCharacter" } });

            TurnTaker megalopolis = game.FindTurnTaker("Megalopolis");
            megalopolis.PutIntoPlay("HostageSituation");
            HeroTurnTaker wraith = game.FindTurnTaker("TheWraith").ToHero();
            wraith.CharacterCard.TakeDamage(26, wraith.CharacterCard, DamageType.Radiant);

            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();
            bunker.PutInTrash("FlakCannon", "GrenadeLauncher");

            TurnTaker tachyon = game.FindTurnTaker("Tachyon");
            tachyon.StackDeck(new string[] { "NimbleStrike", "HypersonicAssault" });

            return game;
        }


        /// <summary>
        /// Puts PaparazziOnTheScene into play and damages two heroes. The source passed for
        /// Tachyon's 28 damage is Tempest's character card; Tempest's own 25 damage comes from
        /// itself.
        /// </summary>
        private Game Pre_TryToUsePowersWhenCannot()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Tempest",
                "Tachyon",
                "Fanatic",
                "Megalopolis"
            }, false);

            TurnTaker megalopolis = game.FindTurnTaker("Megalopolis");
            megalopolis.PutIntoPlay("PaparazziOnTheScene");

            HeroTurnTaker tempest = game.FindTurnTaker("Tempest").ToHero();
            tempest.CharacterCard.TakeDamage(25, tempest.CharacterCard, DamageType.Radiant);

            HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
            tachyon.CharacterCard.TakeDamage(28, tempest.CharacterCard, DamageType.Radiant);

            HeroTurnTaker fanatic = game.FindTurnTaker("Fanatic").ToHero();
            // Fanatic is given one card in hand, with its hit points left as built.
            fanatic.PutInHand("SmiteTheTransgressor");

            return game;
        }

        /// <summary>
        /// Uses only three decks. Fanatic takes 29 damage before AegisOfResurrection is put into
        /// play, so that damage is dealt while the card is not in play.
        /// </summary>
        private Game Pre_FlippingWasPrevented()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Fanatic",
                "Megalopolis"
            }, false);

            TurnTaker megalopolis = game.FindTurnTaker("Megalopolis");
            megalopolis.PutIntoPlay("PaparazziOnTheScene");

            HeroTurnTaker fanatic = game.FindTurnTaker("Fanatic").ToHero();
            fanatic.CharacterCard.TakeDamage(29, fanatic.CharacterCard, DamageType.Radiant);
            fanatic.PutIntoPlay("AegisOfResurrection");

            return game;
        }

        /// <summary>
        /// Combines Tachyon's alternate character card with moving its entire deck into its trash,
        /// leaving the deck empty from the start.
        /// </summary>
        private Game Pre_SuperScientificTachyonOnEmptyDeck()
        {
            Dictionary<string, string> heroCharacterCards = new Dictionary<string, string>();
            heroCharacterCards.Add("Tachyon", "TheSuperScientificTachyonCharacter");
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Tachyon",
                "InsulaPrimalis"
            }, false, heroCharacterCards);

            TurnTaker tachyon = game.FindTurnTaker("Tachyon");
            tachyon.MoveAllCards(tachyon.Deck, tachyon.Trash);

            return game;
        }

        /// <summary>
        /// Gives Tempest and TheWraith one card each in hand and puts PervasiveRedDust into play
        /// from WagnerMarsBase.
        /// </summary>
        private Game Pre_PervasiveRedDustBug()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Tempest",
                "TheWraith",
                "WagnerMarsBase"
            }, false);

            HeroTurnTaker tempest = game.FindTurnTaker("Tempest").ToHero();
            tempest.PutInHand("GeneBoundShackles");

            HeroTurnTaker wraith = game.FindTurnTaker("TheWraith").ToHero();
            wraith.PutInHand("InfraredEyepiece");

            TurnTaker wagner = game.FindTurnTaker("WagnerMarsBase");
            wagner.PutIntoPlay("PervasiveRedDust");

            return game;
        }

        /// <summary>
        /// Damages four heroes by different amounts: 28, 27, 29 and 33. Haka's damage names
        /// Fanatic's character card as its source. Legacy, overridden to YoungLegacyCharacter, is
        /// left undamaged.
        /// </summary>
        private Game Pre_SelectHeroToIncreaseReduceDamage()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "AbsoluteZero",
                "Bunker",
                "Fanatic",
                "Haka",
                "Legacy",
                "WagnerMarsBase"
            }, false, new Dictionary<string, string>() { { "Legacy", "YoungLegacyCharacter" } });

            HeroTurnTaker absolute = game.FindTurnTaker("AbsoluteZero").ToHero();
            absolute.CharacterCard.TakeDamage(28, absolute.CharacterCard, DamageType.Radiant);
            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();
            bunker.CharacterCard.TakeDamage(27, bunker.CharacterCard, DamageType.Radiant);
            HeroTurnTaker fanatic = game.FindTurnTaker("Fanatic").ToHero();
            fanatic.CharacterCard.TakeDamage(29, fanatic.CharacterCard, DamageType.Radiant);
            HeroTurnTaker haka = game.FindTurnTaker("Haka").ToHero();
            haka.CharacterCard.TakeDamage(33, fanatic.CharacterCard, DamageType.Radiant);

            return game;
        }

        /// <summary>
        /// InfraredEyepiece is listed twice in one PutIntoPlay call, so two copies are requested.
        /// TheVisionary's card goes to the hand through a ToHero chain.
        /// </summary>
        private Game Pre_Trap()
        {
            Game game = new Game(new string[] { "Ambuscade", "TheVisionary", "TheWraith", "WagnerMarsBase" }, false);
            game.FindTurnTaker("TheWraith").PutIntoPlay("InfraredEyepiece", "InfraredEyepiece");
            game.FindTurnTaker("TheVisionary").ToHero().PutInHand("Precognition");
            return game;
        }

        /// <summary>
        /// Runs on the live game's Ambuscade turn taker.
        /// </summary>
        private void Post_Trap()
        {
            TurnTaker ambuscade = GameController.Game.FindTurnTaker("Ambuscade");

            // GetCardsByIdentifier can return several cards, and ForEach turns each match face up.
            // This happens before the stack, so both identifiers are handled wherever their cards
            // sit at that moment.
            ambuscade.GetCardsByIdentifier("RiggedToDetonate").ForEach(c => c.SetFaceUp(true));
            ambuscade.GetCardsByIdentifier("UnavoidableExplosive").ForEach(c => c.SetFaceUp(true));

            // Six identifiers are passed in this order. The two turned face up above are among
            // them, at the fourth and sixth positions.
            ambuscade.StackDeck(new string[] { 
                "SonicMine", "ReactivePlating", "PersonalCloakingDevice", 
                "RiggedToDetonate", "RunAndGun", "UnavoidableExplosive" });
        }

        /// <summary>
        /// Works on any live game that contains an Ambuscade turn taker, such as one built by
        /// Pre_Trap or Pre_ExplosivesWagon_SonicMine.
        /// </summary>
        private void Post_SimpleAmbuscade()
        {
            TurnTaker ambuscade = GameController.Game.FindTurnTaker("Ambuscade");
            ambuscade.StackDeck(new string[] { "ChargedAttacks" });
        }

        /// <summary>
        /// Gives Haka one card in hand, then puts one card into play for Ambuscade and one for
        /// SilverGulch1883.
        /// </summary>
        private Game Pre_ExplosivesWagon_SonicMine()
        {
            Game game = new Game(new string[] { 
                "Ambuscade", "Haka", "Legacy", "SilverGulch1883"}, false);

            game.FindTurnTaker("Haka").ToHero().PutInHand("Rampage");
            game.FindTurnTaker("Ambuscade").PutIntoPlay("SonicMine");
            game.FindTurnTaker("SilverGulch1883").PutIntoPlay("ExplosivesWagon");

            return game;
        }

        /// <summary>
        /// A three-deck game: Legacy gets two cards in play and CitizenDawn gets three, all placed
        /// during setup. Pre_UnlockMadBomberBlade instead defers the same three cards to its Post_
        /// step.
        /// </summary>
        private Game Pre_BloodSweatTears()
        {
            Game game = new Game(new string[] { "CitizenDawn", "Legacy", "InsulaPrimalis" }, false);
            game.FindTurnTaker("Legacy").PutIntoPlay("InspiringPresence", "Fortitude");
            game.FindTurnTaker("CitizenDawn").PutIntoPlay("CitizenBlood", "CitizenSweat", "CitizenTears");
            return game;
        }
    }
}
