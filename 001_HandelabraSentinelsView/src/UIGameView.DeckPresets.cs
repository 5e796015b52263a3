/*
 * Builds preset Game objects: each one fixes a roster of deck identifiers, places chosen cards in
 * play, in hand, in the trash or on a deck, can pick the turn taker, and returns the game. The
 * Pre_ methods build a new Game and do not read GameController. The three Post_ methods change a
 * game that already exists: two read GameController.Game and one takes the game as a parameter, so
 * they only work once that game is set up. Cards are placed either by calling methods directly on
 * a TurnTaker or HeroTurnTaker, or through UIGameView helpers that take the game, a turn-taker
 * identifier and card identifiers. Most placement calls find turn takers by the same identifier
 * strings passed to the Game constructor.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public partial class UIGameView : MonoBehaviour
    {
        #region Pre-Created Game States
        /// <summary>
        /// Builds a six-deck game with the advanced flag set and a replacement controller name for
        /// Tachyon. It lays out Unity's play area, hand and trash, then makes Unity the current
        /// turn taker. Every step works on the local game, so nothing here depends on
        /// GameController.
        /// </summary>
        private Game Pre_Unity()
        {
            IEnumerable<string> identifiers = new string[] {
                "Omnitron",
                "TheWraith",
                "Bunker",
                "Tachyon",
                "Unity",
                "SilverGulch1883",
            };
            // Passed as the second constructor argument. The other presets that use the longer
            // constructor overloads pass false here.
            bool advanced = true;

            // Maps a deck identifier to the character card controller name used for that deck. The
            // key "Tachyon" matches an entry in identifiers above.
            Dictionary<string, string> CharacterCardControllers = new Dictionary<string, string>
            {
                { "Tachyon", "TheSuperScientificTachyonCharacter" }
            };

            Game game = new Game(identifiers, advanced, CharacterCardControllers);

            // ToHero returns the HeroTurnTaker form of the turn taker, and PutInHand and
            // PutInTrash are called on that type here.
            HeroTurnTaker unity = game.FindTurnTaker("Unity").ToHero();
            unity.PutIntoPlay("SwiftBot", "ModularWorkbench");
            unity.PutInHand("RobotReclamation");

            // Three cards are placed in the trash at setup, before the player takes any action.
            unity.PutInTrash("RaptorBot", "ChampionBot", "StealthBot");
            unity.PutInHand("RobotReclamation");

            // Placed after all card placement, so the game is returned with Unity as its current
            // turn taker.
            SetTurnTaker(game, "Unity");
            return game;
        }

        /// <summary>
        /// Changes the running game instead of a local one, so GameController.Game must already
        /// hold the game built by Pre_Unity. Unity's hand is moved into its deck, and then four
        /// named cards are placed in hand.
        /// </summary>
        private void Post_Unity()
        {
            HeroTurnTaker unity = GameController.Game.FindTurnTaker("Unity").ToHero();
            // MoveCards returns an enumerator, so it has no effect unless StartCoroutine runs it.
            // StartCoroutine runs it up to its first yield before this method moves on.
            StartCoroutine(GameController.MoveCards(
                GameController.FindHeroTurnTakerController(unity),
                unity.Hand,
                unity.Deck));

            unity.PutInHand("ScrapMetal", "VolatileParts", "RaptorBot", "BeeBot");
        }

        /// <summary>
        /// Five-deck game with the default constructor and a single card put into play for Tempest.
        /// No turn taker is set.
        /// </summary>
        private Game Pre_Tempest()
        {
            Game game = new Game(new string[] { "CitizenDawn", "Tempest", "Legacy", "TheWraith", "InsulaPrimalis" });
            game.FindTurnTaker("Tempest").PutIntoPlay(
                "CleansingDownpour"
                );

            return game;
        }

        /// <summary>
        /// Stacks three decks and places no cards in play or in hand. Each array lists the
        /// identifiers that StackDeck receives for that deck, in the order written.
        /// </summary>
        private Game Pre_FontOfPower_FlashFlood()
        {
            Game game = new Game(new string[] { "BaronBlade", "Tempest", "Legacy", "TheWraith", "RuinsOfAtlantis" });
            
            game.FindTurnTaker("RuinsOfAtlantis").StackDeck(new string[] {
                "AtlanteanFontOfPower"
                });
            
            game.FindTurnTaker("BaronBlade").StackDeck(new string[] {
                "ElementalRedistributor",
                "FleshRepairNanites"
                });

            game.FindTurnTaker("Tempest").StackDeck(new string[] {
                "CleansingDownpour",
                "GeneBoundShackles",
                "FlashFlood"
                });
            

            return game;
        }

        /// <summary>
        /// Puts cards into play on three hero decks and one other deck, and stacks two Omnitron
        /// cards on its deck.
        /// </summary>
        private Game DivineFocusBug()
        {
            Game game = new Game(new string[] { "Omnitron", "AbsoluteZero", "Ra", "Fanatic", "InsulaPrimalis" });

            game.FindTurnTaker("Omnitron").StackDeck(new string[] {
                "S83AssaultDrone",
                "AdaptivePlatingSubroutine"
                });

            game.FindTurnTaker("AbsoluteZero").PutIntoPlay(
                "IsothermicTransducer",
                "NullPointCalibrationUnit"
                );

            game.FindTurnTaker("Ra").PutIntoPlay(
                "LivingConflagration",
                "BlazingTornado"
                );

            game.FindTurnTaker("Fanatic").PutIntoPlay(
                "DivineFocus"
                );

            // The same identifier appears three times, so three separate placements of that card
            // are requested.
            game.FindTurnTaker("InsulaPrimalis").PutIntoPlay(
                "ObsidianField",
                "ObsidianField",
                "ObsidianField"
                );

            return game;
        }

        /// <summary>
        /// Three-deck game: Unity gets two cards in hand and SilverGulch1883 gets two cards in
        /// play.
        /// </summary>
        private Game MiniExpansion1()
        {
            Game game = new Game(new string[] { "Ambuscade", "Unity", "SilverGulch1883" });
            HeroTurnTaker unity = game.FindTurnTaker("Unity").ToHero();
            unity.PutInHand("PoweredShockWave", "RaptorBot");
            game.FindTurnTaker("SilverGulch1883").PutIntoPlay(
                "CyrusHayes",
                "MatthewHayes"
                );
            return game;
        }

        /// <summary>
        /// Four-deck game with cards in play for every deck and two cards in The Wraith's hand.
        /// </summary>
        private Game Pre_DestroyOngoingOrEnvironment()
        {
            Game game = new Game(new string[] { "BaronBlade", "TheWraith", "Legacy", "SilverGulch1883" });

            HeroTurnTaker wraith = game.FindTurnTaker("TheWraith").ToHero();
            // Both identifiers are passed to The Wraith's hand, even though RaptorBot also appears
            // among Unity's cards in other presets.
            wraith.PutInHand("GrapplingHook", "RaptorBot");
            wraith.PutIntoPlay("CombatStance", "RazorOrdnance");

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            legacy.PutIntoPlay("InspiringPresence", "Fortitude");

            game.FindTurnTaker("SilverGulch1883").PutIntoPlay(
                "CyrusHayes",
                "MatthewHayes"
                );

            game.FindTurnTaker("BaronBlade").PutIntoPlay(
                "BacklashField",
                "LivingForceField"
                );

            return game;
        }

        /// <summary>
        /// Places one card each on four decks, then damages the card placed in play for
        /// SilverGulch1883, so the game starts with that card already hurt.
        /// </summary>
        private Game Pre_MultipleDamageInstances()
        {
            Game game = new Game(new string[] { "BaronBlade", "Fanatic", "Tachyon", "Ra", "SilverGulch1883" });
            // Kept in a variable because the same turn taker is used again after the hero setup,
            // for the damage step.
            TurnTaker sag = game.FindTurnTaker("SilverGulch1883");
            sag.PutIntoPlay("ExplosivesWagon");
            HeroTurnTaker fanatic = game.FindTurnTaker("Fanatic").ToHero();
            fanatic.PutInHand("HolyNova");
            HeroTurnTaker ra = game.FindTurnTaker("Ra").ToHero();
            ra.PutIntoPlay("FleshOfTheSunGod");
            HeroTurnTaker sam = game.FindTurnTaker("Tachyon").ToHero();
            sam.PutInHand("SupersonicResponse");

            // TakeDamage is called on every card the lookup returns, with the card as its own
            // source, 7 damage and type Fire. With the one copy placed above, that is one hit of
            // 7.
            sag.GetCardsByIdentifier("ExplosivesWagon")
                .ForEach(c =>
                {
                    c.TakeDamage(7, c, DamageType.Fire);
                });

            return game;
        }

        /// <summary>
        /// Seven-deck game. The helper forms, PutInHand(game, ...) and PutIntoPlay(game, ...), and
        /// the direct TurnTaker calls are mixed freely, since both take the same deck and card
        /// identifiers.
        /// </summary>
        private Game Pre_SpecialStrings()
        {
            Game game = new Game(new string[] { "BaronBlade", "AbsoluteZero", "Bunker", "Haka", "Ra", "TheVisionary", "SilverGulch1883" });
            PutInHand(game, "AbsoluteZero", "CoolantBlast", "ThermalShockwave");
            TurnTaker bb = game.FindTurnTaker("BaronBlade");
            bb.PutIntoPlay("PoweredRemoteTurret");
            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();
            bunker.PutIntoPlay("OmniCannon");
            HeroTurnTaker haka = game.FindTurnTaker("Haka").ToHero();
            haka.PutIntoPlay("SavageMana");
            // Haka gets three hand cards here, after SavageMana has already been put into play.
            haka.PutInHand("HakaOfBattle", "HakaOfRestoration", "HakaOfShielding");
            HeroTurnTaker ra = game.FindTurnTaker("Ra").ToHero();
            ra.PutInHand("ScorchedEarth", "DrawnToTheFlame");
            HeroTurnTaker vis = game.FindTurnTaker("TheVisionary").ToHero();
            vis.PutInHand("BrainBurn");
            // The helper receives two card identifiers for SilverGulch1883, and both are put into
            // play.
            PutIntoPlay(game, "SilverGulch1883", "LostInThePast", "TylerHayes");
            return game;
        }

        /// <summary>
        /// Five-deck game: the Fanatic, Tachyon and Unity decks get hand or play cards, and
        /// Megalopolis is left as dealt.
        /// </summary>
        private Game Pre_SpecialStrings2()
        {
            Game game = new Game(new string[] { "CitizenDawn", "Fanatic", "Tachyon", "Unity", "Megalopolis" });

            PutInHand(game, "Fanatic", "WrathfulRetribution");
            PutIntoPlay(game, "Fanatic", "SacrosanctMartyr", "ZealousOffense");

            PutInHand(game, "Tachyon", "LightspeedBarrage", "SonicVortex", "SupersonicResponse");

            PutInHand(game, "Unity", "PoweredShockWave", "RaptorBot");

            return game;
        }

        /// <summary>
        /// Puts two Omnitron cards into play, then sets Omnitron's hit points to 1.
        /// </summary>
        private Game Pre_SpecialStrings3()
        {
            Game game = new Game(new string[] { "Omnitron", "Fanatic", "Tachyon", "Unity", "Megalopolis" });

            PutIntoPlay(game, "Omnitron", "S83AssaultDrone", "S84AutomatonDrone");

            // Runs after the cards are put into play, so the hit-point change is the last setup
            // step.
            SetHitPoints(game, "Omnitron", 1);

            return game;
        }

        /// <summary>
        /// Uses the three-argument constructor with the advanced flag false and a controller
        /// override for BaronBlade only.
        /// </summary>
        private Game Pre_SpecialStrings4()
        {
            Dictionary<string, string> controllerDictionary = new Dictionary<string, string> {
                { "BaronBlade", "MadBomberBladeCharacter" },
            };
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Bunker",
                "Haka",
                "WagnerMarsBase",
            }, false, controllerDictionary);

            PutIntoPlay(game, "Bunker", "OmniCannon");

            PutInHand(game, "Haka", "SavageMana");

            // One identifier is stacked on the WagnerMarsBase deck through the helper form of
            // StackDeck.
            StackDeck(game, "WagnerMarsBase", "SelfDestructSequence");
            return game;
        }

        /// <summary>
        /// Three-deck game where only the RuinsOfAtlantis deck is changed, by stacking one card
        /// through the direct TurnTaker call.
        /// </summary>
        private Game Pre_PillarsOfHercules()
        {
            Game game = new Game(new string[] { "BaronBlade", "Legacy", "RuinsOfAtlantis" });

            TurnTaker ruinOfAtlantis = game.FindTurnTaker("RuinsOfAtlantis");
            ruinOfAtlantis.StackDeck(new string[] { "ThePillarsOfHercules" });
            return game;
        }

        /// <summary>
        /// Five-deck game with one Spite card put into play.
        /// </summary>
        private Game Pre_PAXEastDemo()
        {
            Game game = new Game(new string[] { "Spite", "TheWraith", "MrFixer", "Expatriette", "RookCity" });

            PutIntoPlay(game, "Spite", "LostChild");

            return game;
        }


        /// <summary>
        /// Puts one MrFixer card into play and places another in MrFixer's hand.
        /// </summary>
        private Game Pre_OverrideOutput()
        {
            Game game = new Game(new string[] {
                "GrandWarlordVoss",
                "Legacy",
                "MrFixer",
                "TheWraith",
                "RookCity"});

            PutIntoPlay(game, "MrFixer", "TireIron");
            PutInHand(game, "MrFixer", "Charge");

            return game;
        }

        /// <summary>
        /// Returns the five-deck roster exactly as the constructor builds it, with no cards placed
        /// and no turn taker set.
        /// </summary>
        private Game Pre_TestTheMatriarch()
        {
            Game game = new Game(new string[] {
                "TheMatriarch",
                "Legacy",
                "MrFixer",
                "Expatriette",
                "Tempest",
                "RookCity"});
            return game;
        }

        /// <summary>
        /// Setup steps run in order: cards into play, a hand card, a trash card, then Expatriette's
        /// hit points set to 1.
        /// </summary>
        private Game Pre_NewSelectionTypes()
        {
            Game game = new Game(new string[] {
                "BaronBlade",
                "Legacy",
                "MrFixer",
                "Expatriette",
                "RookCity"});

            PutIntoPlay(game, "Expatriette", "Pride", "Prejudice");
            PutInHand(game, "MrFixer", "SalvageYard");
            PutInTrash(game, "MrFixer", "Overdrive");
            SetHitPoints(game, "Expatriette", 1);

            return game;
        }

        /// <summary>
        /// Three-deck game: Expatriette starts with three cards in play and Unload in hand.
        /// </summary>
        private Game Pre_UnloadDuringPlayPhase()
        {
            Game game = new Game(new string[] {
                "BaronBlade",
                "Expatriette",
                "RookCity"});

            PutIntoPlay(game, "Expatriette", "Pride", "Prejudice", "AssaultRifle");
            PutInHand(game, "Expatriette", "Unload");

            return game;
        }

        
        /// <summary>
        /// Returns the roster exactly as the constructor builds it, with no placements.
        /// </summary>
        private Game Pre_TestTheChairman()
        {
            Game game = new Game(new string[] {
                "TheChairman",
                "TheWraith",
                "MrFixer",
                "Expatriette",
                "RookCity"});

            return game;
        }

        /// <summary>
        /// Puts one card into play for AbsoluteZero and one for RuinsOfAtlantis, then makes
        /// AbsoluteZero the current turn taker.
        /// </summary>
        private Game Pre_TestNullPointChamber()
        {
            Game game = new Game(new string[] {
                "BaronBlade",
                "AbsoluteZero",
                "RuinsOfAtlantis"
            });
            PutIntoPlay(game, "AbsoluteZero", "NullPointCalibrationUnit");
            PutIntoPlay(game, "RuinsOfAtlantis", "PhosphorescentChamber");
            SetTurnTaker(game, "AbsoluteZero");
            return game;
        }

        /// <summary>
        /// SetTurnTaker is called here before the placements, whereas most other presets call it
        /// last. Later calls only place cards and do not set the turn taker again.
        /// </summary>
        private Game Pre_KeyboardShortcuts()
        {
            Game game = new Game(new string[] { "BaronBlade", "Legacy", "Bunker", "AbsoluteZero", "TheVisionary", "Haka", "Megalopolis" });
            SetTurnTaker(game, "Legacy");
            PutIntoPlay(game, "Bunker", "OmniCannon", "AmmoDrop");
            PutIntoPlay(game, "Megalopolis", "ImpendingCasualty");

            PutIntoPlay(game, "Legacy", "InspiringPresence");
            PutInHand(game, "Legacy", "BolsterAllies", "FlyingSmash");

            PutInHand(game, "TheVisionary", "TwistTheEther", "PsychicMaelstrom");
            PutIntoPlay(game, "TheVisionary", "MentalDivergence");

            return game;
        }
        /// <summary>
        /// Takes the game as a parameter instead of reading GameController.Game. It stacks fifteen
        /// identifiers, with repeats, on the deck found by "TheMatriarch".
        /// </summary>
        private void Post_KeyboardShortcuts(Game game)
        {
            StackDeck(game, "TheMatriarch",
                "UnkindnessOfRavens",
                "BuildingOfRooks",
                "BuildingOfRooks",
                "UnkindnessOfRavens",
                "ClatteringOfJackdaws",
                "ClatteringOfJackdaws",
                "UnkindnessOfRavens",
                "KettleOfVultures",
                "KettleOfVultures",
                "MurderOfCrows",
                "BuildingOfRooks",
                "ClatteringOfJackdaws",
                "KettleOfVultures",
                "MurderOfCrows",
                "MurderOfCrows");
        }

        /// <summary>
        /// Fills The Argent Adept's play area with six cards, its hand and its trash. It also sets
        /// up Tempest's hand and trash, AbsoluteZero's trash and the top of the RuinsOfAtlantis
        /// deck.
        /// </summary>
        private Game Pre_ArgentAdept()
        {
            Game game = new Game(new string[] { "BaronBlade", "TheArgentAdept", "Tempest", "AbsoluteZero", "RuinsOfAtlantis" });
            SetTurnTaker(game, "TheArgentAdept");

            PutIntoPlay(game, "TheArgentAdept", 
                "AkpunkusDrum",
                "DrakesPipes",
                "EydisarsHorn",
                "MusaragnisHarp",
                "TelamonsLyra",
                "XusBell"
                );
            PutInHand(game, "TheArgentAdept", "VernalSonata");

            PutInTrash(game, "TheArgentAdept",
                "SilverShadow",
                "InspiringSupertonic"
                );
            

            PutInHand(game, "Tempest", "ReclaimFromTheDeep");
            PutInTrash(game, "Tempest", "GeneBoundShackles", "IntoTheStratosphere");

            PutInTrash(game, "AbsoluteZero",
                "NullPointCalibrationUnit",
                "ThermalShockwave"
                );
            StackDeck(game, "RuinsOfAtlantis",
                "PhosphorescentChamber"
                );

            return game;
        }

        /// <summary>
        /// Sets NightMist as the current turn taker and places no cards.
        /// </summary>
        private Game Pre_NightMist()
        {
            Game game = new Game(new string[] { "BaronBlade", "NightMist", "TheArgentAdept", "Fanatic", "Megalopolis" });
            SetTurnTaker(game, "NightMist");

            return game;
        }

        /// <summary>
        /// Swaps Spite's character controller through the dictionary, with the advanced flag false,
        /// and puts four Spite cards into play.
        /// </summary>
        private Game Pre_SpiteAgentOfGloom()
        {
            Game game = new Game(
                new string[] { "Spite", "NightMist", "TheArgentAdept", "Fanatic", "Megalopolis" },
                false,
                new Dictionary<string, string>
                {
                    {"Spite", "SpiteAgentOfGloomCharacter"}
                });
            PutIntoPlay(game, "Spite",
                "InnocentBystander",
                "LostChild",
                "PotentialSidekick",
                "GoodSamaritan"
                );

            return game;
        }

        /// <summary>
        /// Puts one card, identified as "Set", into play for TheEnnead.
        /// </summary>
        private Game Pre_TheEnnead()
        {
            Game game = new Game(new string[] { "TheEnnead", "NightMist", "TheArgentAdept", "Fanatic", "Megalopolis" });

            PutIntoPlay(game, "TheEnnead",
                "Set"
                );

            return game;
        }

        /// <summary>
        /// Tachyon's character controller is overridden, and cards are arranged for BaronBlade,
        /// Tachyon, TheWraith and RealmOfDiscord.
        /// </summary>
        private Game Pre_RealmOfDiscord()
        {
            Game game = new Game(new string[] { "BaronBlade", "Tachyon", "TheWraith", "RealmOfDiscord" },
                false,
                new Dictionary<string, string>
                {
                    {"Tachyon", "TheSuperScientificTachyonCharacter"}
                });

            PutIntoPlay(game, "BaronBlade", "LivingForceField", "BacklashField");
            PutIntoPlay(game, "Tachyon", "PushingTheLimits");
            PutInHand(game, "Tachyon", "HUDGoggles");
            PutIntoPlay(game, "TheWraith", "InfraredEyepiece");
            PutInHand(game, "TheWraith", "GrapplingHook", "StunBolt");
            // Uses StackBottomOfDeck rather than StackDeck, passing two identifiers for
            // RealmOfDiscord.
            StackBottomOfDeck(game, "RealmOfDiscord", "ImbuedVitality", "TimeFlies");

            SetTurnTaker(game, "Tachyon");
            return game;
        }

        /// <summary>
        /// Puts one card into play on each of four decks and gives TheVisionary one hand card.
        /// BaronBlade's deck is left unchanged.
        /// </summary>
        private Game Pre_ChangeDamageTypes()
        {
            Game game = new Game(new string[] { "BaronBlade", "TheVisionary", "MrFixer", "Ra", "Tempest", "Megalopolis" });

            PutInHand(game, "TheVisionary", "TwistTheEther");
            PutIntoPlay(game, "MrFixer", "GreaseMonkeyFist");
            PutIntoPlay(game, "Ra", "ImbuedFire");
            PutIntoPlay(game, "Tempest", "ElementalSubwaveInducer");
            PutIntoPlay(game, "Megalopolis", "CrampedQuartersCombat");

            return game;
        }

        /// <summary>
        /// Uses the four-argument constructor: two controller overrides, the advanced flag false,
        /// and 1 as the last argument.
        /// </summary>
        private Game Pre_MultiplayerOutput()
        {
            Game game = new Game(
                new string[] { "Spite", "TheArgentAdept", "Legacy", "Tempest", "Tachyon", "RuinsOfAtlantis" },
                false,
                new Dictionary<string, string>
                {
                    {"Legacy", "AmericasGreatestLegacyCharacter"},
                    {"Spite", "SpiteAgentOfGloomCharacter"}
                },
                1);
            PutIntoPlay(game, "TheArgentAdept", "InventivePreparation");
            PutInHand(game, "TheArgentAdept", "VernalSonata");
            PutInHand(game, "Tempest", "ReclaimFromTheDeep");

            PutIntoPlay(game, "Legacy", "TheLegacyRing");
            PutIntoPlay(game, "Tachyon", "HUDGoggles", "PushingTheLimits");

            PutInTrash(game, "TheArgentAdept",
                "SilverShadow",
                "InspiringSupertonic"
                );
            PutInTrash(game, "Tempest", "GeneBoundShackles", "IntoTheStratosphere");
            // Legacy's trash gets InspiringPresence, the same identifier other presets put into
            // play for Legacy.
            PutInTrash(game, "Legacy", "MotivationalCharge", "InspiringPresence");

            StackDeck(game, "RuinsOfAtlantis",
                "PhosphorescentChamber"
                );
            SetTurnTaker(game, "TheArgentAdept");
            return game;
        }

        /// <summary>
        /// Built with MakeGame, passing false, a null controller dictionary and 1. The presets
        /// after this one use the same call pattern.
        /// </summary>
        private Game Pre_ReturnCardsToHand()
        {
            Game game = MakeGame(new string[] { "Spite", "Legacy", "Tempest", "Unity", "Megalopolis" }, false, null, 1);
            PutIntoPlay(game, "Legacy", "MotivationalCharge", "NextEvolution");
            PutIntoPlay(game, "Tempest", "OtherworldlyResilience", "GeneBoundShackles");
            // Unity's two cards are placed by separate PutIntoPlay calls rather than one call with
            // two identifiers.
            PutIntoPlay(game, "Unity", "ChampionBot");
            PutIntoPlay(game, "Unity", "ScrapMetal");
            PutIntoPlay(game, "Spite", "PL531CompoundUpsilon");

            SetTurnTaker(game, "Unity");

            return game;
        }

        /// <summary>
        /// Puts one card in Haka's hand and sets TheVisionary as the current turn taker.
        /// </summary>
        private Game Pre_DiscardCards()
        {
            Game game = MakeGame(new string[] { "CitizenDawn", "TheVisionary", "Haka", "Tempest", "Unity", "Megalopolis" }, false, null, 1);
            PutInHand(game, "Haka", "HakaOfBattle");
            SetTurnTaker(game, "TheVisionary");
            return game;
        }

        /// <summary>
        /// Stacks one card each on the RealmOfDiscord and AbsoluteZero decks, then makes
        /// RealmOfDiscord the current turn taker.
        /// </summary>
        private Game Pre_PlayCardsOutOfTurn()
        {
            Game game = MakeGame(new string[] { "BaronBlade", "AbsoluteZero", "Haka", "Tempest", "RealmOfDiscord" }, false, null, 1);
            StackDeck(game, "RealmOfDiscord", "GhostlyImages");
            StackDeck(game, "AbsoluteZero", "OnboardModuleInstallation");
            SetTurnTaker(game, "RealmOfDiscord");
            return game;
        }

        /// <summary>
        /// Only hand contents are set, for three hero decks, and no turn taker is chosen.
        /// </summary>
        private Game Pre_ClosedHandSpecialStrings()
        {
            Game game = MakeGame(new string[] { "BaronBlade", "AbsoluteZero", "Fanatic", "Tachyon", "RealmOfDiscord" }, false, null, 1);
            PutInHand(game, "AbsoluteZero", "ThermalShockwave", "CoolantBlast");
            PutInHand(game, "Fanatic", "SacrosanctMartyr");
            PutInHand(game, "Tachyon", "SupersonicResponse");
            return game;
        }

        /// <summary>
        /// Puts one GloomWeaver card into play and places nothing else.
        /// </summary>
        private Game Pre_GloomWeaver()
        {
            Game game = MakeGame(new string[] { "GloomWeaver", "AbsoluteZero", "Fanatic", "Tachyon", "RealmOfDiscord" }, false, null, 1);
            PutIntoPlay(game, "GloomWeaver", "DrumOfDespair");
            return game;
        }

        /// <summary>
        /// TheStaffOfRa is requested twice, once for play and once for hand. Unity is given two
        /// hand cards.
        /// </summary>
        private Game Pre_CannotPlayCards()
        {
            Game game = MakeGame(new string[] { "BaronBlade", "Unity", "Ra", "Legacy", "Megalopolis" }, false, null, 1);
            PutIntoPlay(game, "Ra", "TheStaffOfRa");
            PutInHand(game, "Ra", "TheStaffOfRa");
            PutInHand(game, "Unity", "ChampionBot", "HastyAugmentation");
            return game;
        }

        /// <summary>
        /// The order matters. The amulet goes into play first, then DiscardAllCards runs, and
        /// MasterOfMagic is placed in hand only after that call, so the discard step cannot act on
        /// it.
        /// </summary>
        private Game Pre_DiscardOnlyOneCard()
        {
            Game game = MakeGame(new string[] { "CitizenDawn", "NightMist", "Ra", "Legacy", "Megalopolis" }, false, null, 1);
            PutIntoPlay(game, "NightMist", "AmuletOfTheElderGods");
            DiscardAllCards(game, "NightMist");
            PutInHand(game, "NightMist", "MasterOfMagic");
            return game;
        }

        /// <summary>
        /// Puts two TheArgentAdept cards into play. The matching Post_ method later stacks a
        /// BaronBlade card on the running game.
        /// </summary>
        private Game Pre_WaitingForOtherPlayers()
        {
            Game game = MakeGame(new string[] { "BaronBlade", "TheArgentAdept", "Ra", "Legacy", "Megalopolis" }, false, null, 1);
            PutIntoPlay(game, "TheArgentAdept", "InventivePreparation", "TelamonsLyra");
            return game;
        }
        /// <summary>
        /// Reads GameController.Game, so it only works after the game from
        /// Pre_WaitingForOtherPlayers has been handed to the controller.
        /// </summary>
        private void Post_WaitingForOtherPlayers()
        {
            StackDeck(GameController.Game, "BaronBlade", "ConsiderThePriceOfVictory");
        }
        /// <summary>
        /// Puts three cards into play for PikeIndustrialComplex using one helper call with three
        /// identifiers.
        /// </summary>
        private Game Pre_FastForward()
        {
            Game game = MakeGame(new string[] { "TheEnnead", "TheArgentAdept", "Ra", "Legacy", "PikeIndustrialComplex" }, false, null, 1);
            PutIntoPlay(game, "PikeIndustrialComplex", "BiomemeticPlasmaVat", "SupercooledTrisolventVat", "IrradiatedCyclohexaneVat");
            return game;
        }
        #endregion
    }
}
