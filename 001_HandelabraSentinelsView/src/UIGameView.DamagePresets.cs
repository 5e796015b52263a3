using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Linq.Expressions;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public partial class UIGameView : MonoBehaviour
    {
        #region Adhoc
        /// <summary>
        /// Arranges an already running game rather than building one: it uses the GameController
        /// field, not a Game argument, so the game must already be under that controller. The
        /// villain deck is seeded with one named card, and then a platform takes a fixed hit.
        /// </summary>
        private void Post_DoubleRedirectPreview()
        {
            // The villain controller is looked up once and used twice: once for its deck and once
            // for its character card, which becomes the damage source below.
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            // StackDeck takes an array of card identifiers. Only ElementalRedistributor differs
            // between this method and Post_YesNoRedirect.
            ttc.TurnTaker.StackDeck(new string[]
            {
                "ElementalRedistributor"
            });

            // First() throws InvalidOperationException when no in-play card has the identifier
            // MobileDefensePlatform. The IsInPlay test also keeps out copies that sit in a deck or
            // trash.
            Card platform = GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First();
            // The amount is 9 and the type is Radiant. The villain character card is passed as the
            // source, so the hit counts as dealt by the villain and not by a hero.
            platform.TakeDamage(9, ttc.CharacterCard, DamageType.Radiant);
        }

        /// <summary>
        /// Builds a fresh five-deck Game and returns it before any GameController is involved. The
        /// Post_ methods, by contrast, work on a game through that controller.
        /// </summary>
        private Game Pre_ShowCardForGatlingGun()
        {
            // The order of the identifiers is kept the same in most presets: BaronBlade first,
            // then the heroes, then InsulaPrimalis last.
            var game = new Game(new string[] { "BaronBlade", "Bunker", "Haka", "Tachyon", "InsulaPrimalis" });
            var bunkerDT = game.FindTurnTaker("Bunker").ToHero();
            // ToHero gives the HeroTurnTaker view needed for PutIntoPlay on Bunker's cards.
            bunkerDT.PutIntoPlay("GatlingGun");

            return game;
        }

        /// <summary>
        /// Pairs with Post_YesNoRedirect. It gives Legacy two cards in play and Thokk in hand, so
        /// the later damage step has both in-play effects and a hand card present.
        /// </summary>
        private Game Pre_YesNoRedirect()
        {
            Dictionary<string, string> deckSubstitutions = new Dictionary<string, string>() {
                {"Legacy", "YoungLegacyCharacter"}
            };
            // The promo dictionary maps a deck to the character card it uses, so Legacy starts
            // here as YoungLegacyCharacter.
            var game = new Game(new string[] { "BaronBlade", "Legacy", "Haka", "Tachyon", "InsulaPrimalis" }, promoIdentifiers: deckSubstitutions);
            var lgDT = game.FindTurnTaker("Legacy").ToHero();
            // PutIntoPlay is variadic: both identifiers go in one call, in the order written.
            lgDT.PutIntoPlay("LeadFromTheFront", "MotivationalCharge");
            lgDT.PutInHand("Thokk");

            return game;
        }

        /// <summary>
        /// Same steps as Post_DoubleRedirectPreview except that SlashAndBurn is stacked: the 9
        /// Radiant hit on the in-play MobileDefensePlatform with the villain character card as
        /// source.
        /// </summary>
        private void Post_YesNoRedirect()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "SlashAndBurn"
            });

            Card platform = GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First();
            platform.TakeDamage(9, ttc.CharacterCard, DamageType.Radiant);
        }

        /// <summary>
        /// Stacks two cards in one call. The array order, HastenDoom then FleshRepairNanites, is
        /// the order StackDeck receives them.
        /// </summary>
        private void Post_BaronBladeHastenDoom()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "HastenDoom",
                "FleshRepairNanites"
            });

            // Same platform lookup as the other Post_ methods. It throws if the platform has left
            // play before this runs.
            Card platform = GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First();
            platform.TakeDamage(9, ttc.CharacterCard, DamageType.Radiant);
        }

        /// <summary>
        /// Tachyon is listed second here but fourth in Pre_ShowCardForGatlingGun. Lookups go by
        /// identifier, so position does not change which hero FindTurnTaker returns.
        /// </summary>
        private Game Pre_SonicVortex()
        {
            var game = new Game(new string[] { "BaronBlade", "Tachyon", "Legacy", "Haka", "InsulaPrimalis" });
            var tacTT = game.FindTurnTaker("Tachyon").ToHero();
            // Two cards are placed in Tachyon's trash and two in hand, so trash and hand contents
            // differ before play starts.
            tacTT.PutInTrash("SuckerPunch", "SupersonicResponse");
            tacTT.PutInHand("SonicVortex", "HUDGoggles");

            return game;
        }

        /// <summary>
        /// Uses the promoIdentifiers dictionary so that Bunker starts as GIBunkerCharacter instead
        /// of its default character.
        /// </summary>
        private Game Pre_MakeDamageIrreducible()
        {
            // The key must match the deck identifier in the array exactly ("Bunker"). The value
            // names the character card that replaces the default.
            var roles = new Dictionary<string, string> { { "Bunker", "GIBunkerCharacter" } };
            var game = new Game(new string[] { "BaronBlade", "Bunker", "Legacy", "Haka", "InsulaPrimalis" }, promoIdentifiers: roles);
            var bunkerTT = game.FindTurnTaker("Bunker").ToHero();
            // Three cards go into play in one call.
            bunkerTT.PutIntoPlay("TurretMode", "FlakCannon", "GrenadeLauncher");

            return game;
        }

        /// <summary>
        /// Unlike the other damage presets, it does not stack any villain card. It only applies the
        /// 9 Radiant hit to the in-play platform.
        /// </summary>
        private void Post_MakeDamageIrreducible()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            Card platform = GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First();
            platform.TakeDamage(9, ttc.CharacterCard, DamageType.Radiant);
        }

        /// <summary>
        /// Gives AbsoluteZero two cards in play and Hoarfire in hand.
        /// Post_AbsoluteZeroDealingColdDamageToHimself then stacks the villain deck.
        /// </summary>
        private Game Pre_AbsoluteZeroDealingColdDamageToHimself()
        {
            var game = new Game(new string[] { "BaronBlade", "AbsoluteZero", "Legacy", "Haka", "InsulaPrimalis" });
            var azTT = game.FindTurnTaker("AbsoluteZero").ToHero();
            azTT.PutIntoPlay("NullPointCalibrationUnit", "FocusedApertures");
            azTT.PutInHand("Hoarfire");

            return game;
        }

        /// <summary>
        /// Only prepares the villain deck, with GeneboundFrostHound; no damage is dealt here.
        /// </summary>
        private void Post_AbsoluteZeroDealingColdDamageToHimself()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "GeneboundFrostHound"
            });
        }

        /// <summary>
        /// The smallest damage preset: one stacked villain card, FleshRepairNanites, followed by
        /// the standard 9 Radiant hit on the platform.
        /// </summary>
        private void Post_SimpleBaronBlade()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "FleshRepairNanites"
            });

            Card platform = GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First();
            platform.TakeDamage(9, ttc.CharacterCard, DamageType.Radiant);
        }

        /// <summary>
        /// Puts Tachyon's SynapticInterruption into play. Post_SelectRedirectTargetPreview then
        /// adds villain cards.
        /// </summary>
        private Game Pre_SelectRedirectTargetPreview()
        {
            var game = new Game(new string[] { "BaronBlade", "Tachyon", "Legacy", "Haka", "InsulaPrimalis" });
            var tacTT = game.FindTurnTaker("Tachyon").ToHero();
            tacTT.PutIntoPlay("SynapticInterruption");

            return game;
        }

        /// <summary>
        /// Puts MobileDefensePlatform into play directly, instead of looking up an existing one as
        /// the damage presets do.
        /// </summary>
        private void Post_SelectRedirectTargetPreview()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            // Played before the deck is stacked, so the platform is already out when
            // PoweredRemoteTurret is stacked.
            ttc.TurnTaker.PutIntoPlay("MobileDefensePlatform");
            ttc.TurnTaker.StackDeck(new string[]
            {
                "PoweredRemoteTurret"
            });
        }

        /// <summary>
        /// Same decks and Tachyon card as Pre_SelectRedirectTargetPreview, plus ObsidianField from
        /// InsulaPrimalis.
        /// </summary>
        private Game Pre_SelectRedirectTargetPreview2()
        {
            var game = new Game(new string[] { "BaronBlade", "Tachyon", "Legacy", "Haka", "InsulaPrimalis" });
            var tacTT = game.FindTurnTaker("Tachyon").ToHero();
            tacTT.PutIntoPlay("SynapticInterruption");
            // InsulaPrimalis is used without ToHero, since PutIntoPlay is called on the plain turn
            // taker.
            var iap = game.FindTurnTaker("InsulaPrimalis");
            iap.PutIntoPlay("ObsidianField");

            return game;
        }

        /// <summary>
        /// Mirrors Post_SelectRedirectTargetPreview, but stacks DeviousDisruption instead of
        /// PoweredRemoteTurret.
        /// </summary>
        private void Post_SelectRedirectTargetPreview2()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.PutIntoPlay("MobileDefensePlatform");
            ttc.TurnTaker.StackDeck(new string[]
            {
                "DeviousDisruption"
            });
        }

        /// <summary>
        /// Uses Omnitron in place of BaronBlade. It puts cards into play for three heroes and the
        /// InsulaPrimalis deck before returning.
        /// </summary>
        private Game Pre_TechnologicalSingularity()
        {
            var game = new Game(new string[] { "Omnitron", "Bunker", "Haka", "TheWraith", "InsulaPrimalis" });
            var buTT = game.FindTurnTaker("Bunker").ToHero();
            buTT.PutIntoPlay("GrenadeLauncher", "FlakCannon");
            var haka = game.FindTurnTaker("Haka");
            // Haka is used without ToHero, like InsulaPrimalis below; PutIntoPlay works on the
            // plain turn taker here too.
            haka.PutIntoPlay("Mere");
            var wraith = game.FindTurnTaker("TheWraith").ToHero();
            wraith.PutIntoPlay("MicroTargetingComputer");
            var iap = game.FindTurnTaker("InsulaPrimalis");
            iap.PutIntoPlay("ObsidianField");

            return game;
        }

        /// <summary>
        /// Stacks TechnologicalSingularity through the villain controller, which here belongs to
        /// the Omnitron game built by Pre_TechnologicalSingularity.
        /// </summary>
        private void Post_TechnologicalSingularity()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "TechnologicalSingularity"
            });
        }
        private Game Pre_AmbiguousDamageTypeAndDamageAmount()
        {
            // Six identifiers here instead of five, with Megalopolis last.
            var game = new Game(new string[] { "BaronBlade", "Bunker", "AbsoluteZero", "Ra", "TheVisionary", "Megalopolis" });
            // The variable is named tv but holds Megalopolis, not TheVisionary; TheVisionary is
            // vister below.
            var tv = game.FindTurnTaker("Megalopolis");
            tv.PutIntoPlay("CrampedQuartersCombat");
            var vister = game.FindTurnTaker("TheVisionary").ToHero();
            vister.PutInHand("TwistTheEther", "WrestTheMind", "Suggestion");
            var az = game.FindTurnTaker("AbsoluteZero").ToHero();
            az.PutInHand("Hoarfire", "Impale");
            var ra = game.FindTurnTaker("Ra").ToHero();
            ra.PutIntoPlay("ImbuedFire");
            var bunker = game.FindTurnTaker("Bunker").ToHero();
            bunker.PutIntoPlay("OmniCannon");
            // Bunker gets OmniCannon in play and three cards in hand, one of them FlakCannon,
            // which other presets put straight into play.
            bunker.PutInHand("AmmoDrop", "AdhesiveFoamGrenade", "FlakCannon");

            return game;
        }

        private Game Pre_ShowStatusEffects()
        {
            // A seven-deck game with five hero identifiers between Omnitron and Megalopolis.
            var game = new Game(new string[] { "Omnitron", "Legacy", "TheWraith", "Bunker", "Fanatic", "AbsoluteZero", "Megalopolis" });
            // The variable chaos refers to TheWraith.
            var chaos = game.FindTurnTaker("TheWraith").ToHero();
            chaos.PutIntoPlay("UtilityBelt");
            chaos.PutInHand("ThroatJab", "StunBolt");
            var lg = game.FindTurnTaker("Legacy").ToHero();
            lg.PutIntoPlay("TheLegacyRing", "NextEvolution");
            var bu = game.FindTurnTaker("Bunker").ToHero();
            bu.PutInHand("AdhesiveFoamGrenade");
            var fan = game.FindTurnTaker("Fanatic").ToHero();
            fan.PutInHand("DivineSacrifice");
            var az = game.FindTurnTaker("AbsoluteZero").ToHero();
            az.PutInHand("CoolantBlast");
            return game;
        }

        /// <summary>
        /// Stacks two decks: two villain cards through the villain controller and four
        /// Megalopolis-listed cards through the environment controller.
        /// </summary>
        private void Post_ShowStatusEffects()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "InterpolationBeam",
                "AdaptivePlatingSubroutine"
            });
            // A separate controller lookup is needed because FindVillainTurnTakerController only
            // gives the villain deck.
            TurnTakerController ttcEnv = GameController.FindEnvironmentTurnTakerController();
            ttcEnv.TurnTaker.StackDeck(new string[]
            {
                "RooftopCombat",
                "HostageSituation",
                "PaparazziOnTheScene",
                "TrafficPileup"
            });
        }

        /// <summary>
        /// Uses Ambuscade as the first deck and gives four heroes hand cards, with some cards put
        /// into play as well.
        /// </summary>
        private Game Pre_ShowStatusEffects2()
        {
            var game = new Game(new string[] { "Ambuscade", "TheWraith", "Fanatic", "Tachyon", "Ra", "Haka", "Megalopolis" });
            var wraith = game.FindTurnTaker("TheWraith").ToHero();
            wraith.PutInHand("ThroatJab");
            wraith.PutIntoPlay("ThrowingKnives", "UtilityBelt");
            var fan = game.FindTurnTaker("Fanatic").ToHero();
            fan.PutInHand("DivineSacrifice");
            fan.PutIntoPlay("ZealousOffense");
            var tach = game.FindTurnTaker("Tachyon").ToHero();
            tach.PutInHand("HypersonicAssault");
            var haka = game.FindTurnTaker("Haka").ToHero();
            haka.PutInHand("HakaOfBattle", "HakaOfShielding");
            var ra = game.FindTurnTaker("Ra").ToHero();
            ra.PutInHand("FleshOfTheSunGod");
            return game;
        }

        /// <summary>
        /// Stacks the same three cards as Post_ShowStatusEffects3: SonicMine, ReactivePlating,
        /// CustomHandCannon.
        /// </summary>
        private void Post_ShowStatusEffects2()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "SonicMine",
                "ReactivePlating",
                "CustomHandCannon"
            });
        }

        private Game Pre_ShowStatusEffects3()
        {
            // Passes arguments by position: false second, then a dictionary with the same Bunker
            // to GIBunkerCharacter pair that Pre_MakeDamageIrreducible passes as promoIdentifiers.
            // Pre_BaronBladeAdvanced is the only preset that passes true in the second position.
            var game = new Game(new string[] { "Ambuscade", "Legacy", "Tempest", "TheVisionary", "Bunker", "Haka", "Megalopolis" }, false, new Dictionary<string, string>() { { "Bunker", "GIBunkerCharacter" } });
            var lg = game.FindTurnTaker("Legacy").ToHero();
            lg.PutInHand("NextEvolution");
            lg.PutIntoPlay("TheLegacyRing");
            var tmp = game.FindTurnTaker("Tempest").ToHero();
            tmp.PutIntoPlay("ElementalSubwaveInducer");
            var vstr = game.FindTurnTaker("TheVisionary").ToHero();
            vstr.PutIntoPlay("MassLevitation");
            var haka = game.FindTurnTaker("Haka").ToHero();
            haka.PutInHand("HakaOfBattle", "HakaOfShielding");
            var bu = game.FindTurnTaker("Bunker").ToHero();
            bu.PutInHand("AdhesiveFoamGrenade");
            return game;
        }

        private void Post_ShowStatusEffects3()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "SonicMine",
                "ReactivePlating",
                "CustomHandCannon"
            });
        }

        /// <summary>
        /// Sets up five heroes and the environment, then sets the HP of four heroes to 5. Legacy is
        /// not among them.
        /// </summary>
        private Game Pre_HPNotUpdating()
        {

            // Passes false and null by position, where other presets pass a dictionary.
            var game = new Game(new string[] { "Apostate", "Fanatic", "Legacy", "TheWraith", "Bunker", "RealmOfDiscord" }, false, null);
            var chaos = game.FindTurnTaker("TheWraith").ToHero();
            chaos.PutIntoPlay("UtilityBelt");
            chaos.PutInHand("ThroatJab");
            var lg = game.FindTurnTaker("Legacy").ToHero();
            lg.PutIntoPlay("TheLegacyRing", "NextEvolution");
            var bu = game.FindTurnTaker("Bunker").ToHero();
            bu.PutInHand("AdhesiveFoamGrenade");
            var fan = game.FindTurnTaker("Fanatic").ToHero();
            fan.PutInHand("DivineSacrifice");
            // These helper overloads take the game and a deck identifier, so no turn taker
            // variable is needed for RealmOfDiscord or Apostate.
            PutIntoPlay(game, "RealmOfDiscord", "PositiveEnergyField");
            StackDeck(game, "Apostate", "PeriaptOfWoe");
            // Each of the four hero character cards is set to exactly 5 HP after the other setup
            // steps.
            chaos.CharacterCard.SetHitPoints(5);
            lg.CharacterCard.SetHitPoints(5);
            bu.CharacterCard.SetHitPoints(5);
            fan.CharacterCard.SetHitPoints(5);

            return game;
        }

        /// <summary>
        /// Gives TheVisionary four hand cards. The paired Post_Suggestion only stacks
        /// FleshRepairNanites on the villain deck.
        /// </summary>
        private Game Pre_Suggestion()
        {
            var game = new Game(new string[] { "BaronBlade", "TheVisionary", "Ra", "TheWraith", "Bunker", "Megalopolis" });
            var vister = game.FindTurnTaker("TheVisionary").ToHero();
            vister.PutInHand("SpikeTheMind", "TwistTheEther", "WrestTheMind", "Suggestion");
            return game;
        }

        private void Post_Suggestion()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "FleshRepairNanites"
            });
        }

        /// <summary>
        /// Same four TheVisionary hand cards as Pre_Suggestion, with Legacy and Bunker cards added.
        /// </summary>
        private Game Pre_DecisionLists()
        {

            var game = new Game(new string[] { "BaronBlade", "TheVisionary", "AbsoluteZero", "TheWraith", "Bunker", "Legacy", "Megalopolis" });
            var vister = game.FindTurnTaker("TheVisionary").ToHero();
            vister.PutInHand("SpikeTheMind", "TwistTheEther", "WrestTheMind", "Suggestion");
            // Legacy is in this game's list, so the lookup here finds a match in this deck list.
            var lg = game.FindTurnTaker("Legacy").ToHero();
            lg.PutIntoPlay("NextEvolution", "TheLegacyRing");
            var bu = game.FindTurnTaker("Bunker").ToHero();
            bu.PutInHand("AdhesiveFoamGrenade");
            return game;
        }

        /// <summary>
        /// Besides placing a Bunker hand card, this preset changes turn and deck state through
        /// helpers, using only the game and the identifier Megalopolis.
        /// </summary>
        private Game Pre_SkipPhase()
        {

            var game = new Game(new string[] { "BaronBlade", "AbsoluteZero", "TheWraith", "Bunker", "Megalopolis" });
            var bu = game.FindTurnTaker("Bunker").ToHero();
            bu.PutInHand("AdhesiveFoamGrenade");
            // SetTurnTaker is called before StackDeck; both receive the same game and the
            // identifier Megalopolis.
            SetTurnTaker(game, "Megalopolis");
            // This StackDeck overload takes an explicit string array.
            StackDeck(game, "Megalopolis", new string[] { "HostageSituation", "PaparazziOnTheScene", "TrafficPileup" });
            return game;
        }

        private void Post_SkipPhase()
        {
            TurnTakerController ttc = GameController.FindVillainTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "FleshRepairNanites"
            });
        }

        /// <summary>
        /// Adds no cards; the only difference from the default is true in the second constructor
        /// position.
        /// </summary>
        private Game Pre_BaronBladeAdvanced()
        {

            var game = new Game(new string[] { "BaronBlade", "AbsoluteZero", "Tempest", "TheWraith", "Bunker", "Megalopolis" }, true);
            return game;
        }
        /// <summary>
        /// Builds the same five decks as Pre_PervasiveRedDust, but leaves all hands as dealt.
        /// </summary>
        private Game Pre_Visionary()
        {
            var game = new Game(new string[] { "BaronBlade", "TheVisionary", "Tempest", "TheWraith", "WagnerMarsBase" }, false, null);
            return game;
        }
        /// <summary>
        /// Empties the hands of all three heroes, so that the later PervasiveRedDust setup starts
        /// with nothing in hand.
        /// </summary>
        private Game Pre_PervasiveRedDust()
        {
            var game = new Game(new string[] { "BaronBlade", "TheVisionary", "Tempest", "TheWraith", "WagnerMarsBase" }, false, null);
            HeroTurnTaker vistt = game.FindTurnTaker("TheVisionary").ToHero();
            // DiscardAllCards(HeroTurnTaker) is used directly because the HeroTurnTaker is already
            // held.
            DiscardAllCards(vistt);

            HeroTurnTaker temptt = game.FindTurnTaker("Tempest").ToHero();
            DiscardAllCards(temptt);

            HeroTurnTaker chowtt = game.FindTurnTaker("TheWraith").ToHero();
            DiscardAllCards(chowtt);
            return game;
        }
        /// <summary>
        /// Works on the environment deck only, unlike most Post_ methods, which use the villain
        /// controller.
        /// </summary>
        private void Post_PervasiveRedDust()
        {
            TurnTakerController ttc = GameController.FindEnvironmentTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "PervasiveRedDust"
            });
        }


        /// <summary>
        /// Turns a hero identifier into its HeroTurnTaker and hands off to the overload below.
        /// </summary>
        private void DiscardAllCards(Game game, string heroIdentifier)
        {
            DiscardAllCards(game.FindTurnTaker(heroIdentifier).ToHero());
        }

        /// <summary>
        /// Discards every card in the given hero's hand, one DiscardCard call at a time.
        /// </summary>
        private void DiscardAllCards(HeroTurnTaker turnTaker)
        {
            // Count is read once at the start and the loop walks down from the last index. If
            // discarding takes a card out of Hand, the indices still to visit stay valid. With 4
            // cards, i runs 3, 2, 1, 0; with an empty hand, i starts at -1 and the body never
            // runs.
            for (int i = turnTaker.Hand.Cards.Count() - 1; i >= 0; i--)
            {
                // ElementAt reads the current Hand.Cards sequence on each pass, so it always sees
                // the hand after the earlier discards.
                Card card = turnTaker.Hand.Cards.ElementAt(i);

                turnTaker.DiscardCard(card);
            }
        }
        /// <summary>
        /// A bare five-deck game; all the card arranging happens in Post_ReduceDamageToZero.
        /// </summary>
        private Game Pre_ReduceDamageToZero()
        {
            var game = new Game(new string[] { "BaronBlade", "Haka", "Fanatic", "TheWraith", "WagnerMarsBase" }, false, null);
            return game;
        }
        private void Post_ReduceDamageToZero()
        {
            // The local named BaronBlade holds the villain controller, not a card.
            TurnTakerController BaronBlade = GameController.FindVillainTurnTakerController();
            BaronBlade.TurnTaker.StackDeck(new string[]
            {
                "FleshRepairNanites",
                "PoweredRemoteTurret"
            });

            // The platform hit comes after the villain deck is stacked and before the environment
            // deck is stacked. It throws if no MobileDefensePlatform is in play.
            Card platform = GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First();
            platform.TakeDamage(9, BaronBlade.CharacterCard, DamageType.Radiant);

            // Stacks the same environment card as Post_PervasiveRedDust, reusing ttc for the
            // environment controller.
            TurnTakerController ttc = GameController.FindEnvironmentTurnTakerController();
            ttc.TurnTaker.StackDeck(new string[]
            {
                "PervasiveRedDust"
            });
        }

        #endregion
    }
}
