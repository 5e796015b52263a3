/*
 * Builds preset game scenarios for the view. Each Pre_ method constructs a Game from a list of
 * deck identifiers and places chosen cards into play, hand or trash, and many are paired with a
 * Post_ method of the same suffix. Pre_ methods work only on the new Game and its TurnTakers.
 * Post_ methods reach the game through the GameController member, finding the villain, environment
 * or hero controllers, then stacking decks or dealing damage, so GameController must be available
 * when they run. Cards and decks are named by plain identifier strings throughout.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public partial class UIGameView
    {

        /// <summary>
        /// Legacy gets three cards in play and Thokk in hand, and Tempest one card in play.
        /// ToHero() yields a HeroTurnTaker, which is the type every PutInHand call in this file
        /// goes through; PutIntoPlay and PutInTrash are also called on plain TurnTaker elsewhere.
        /// </summary>
        private Game Pre_LegacyVersusBaronBladeEffects()
        {
            // In every scenario here the array opens with the deck the Post_ step's villain local
            // is named after and ends with an environment deck, with heroes between.
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "Tempest",
                "TheWraith",
                "WagnerMarsBase",
            });

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            legacy.PutIntoPlay(new string[]
            {
                "InspiringPresence",
                "TheLegacyRing",
                "MotivationalCharge",
            });
            legacy.PutInHand("Thokk");

            HeroTurnTaker tempest = game.FindTurnTaker("Tempest").ToHero();
            tempest.PutIntoPlay("LocalizedHurricane");

            return game;
        }

        private void Post_LegacyVersusBaronBladeEffects()
        {
            // FindVillainTurnTakerController takes no identifier, so which villain it returns is
            // decided by the running game, not by this method.
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            // The identifiers go to StackDeck in array order, so reordering them changes the
            // sequence this scenario prepares for the villain deck.
            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "FleshRepairNanites",
                "PoweredRemoteTurret",
            });

            // First() throws InvalidOperationException if no MobileDefensePlatform is in play, so
            // this line depends on the running game already having one there. The platform takes 9
            // melee damage with the villain's character card as the source.
            GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First().TakeDamage(9, baronBlade.CharacterCard, DamageType.Melee);
        }

        private Game Pre_InterpolationBeam_CombatStance_FleetOfFoot()
        {
            Game game = new Game(new string[]
            {
                "Omnitron",
                "Tachyon",
                "TheWraith",
                "Haka",
                "WagnerMarsBase",
            });

            HeroTurnTaker wraith = game.FindTurnTaker("TheWraith").ToHero();
            wraith.PutIntoPlay(new string[]
            {
                "CombatStance",
            });

            HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
            // FleetOfFoot goes to Tachyon's hand, not into play, so it is held rather than active
            // when the scenario starts.
            tachyon.PutInHand("FleetOfFoot");

            return game;
        }

        private void Post_InterpolationBeam_CombatStance_FleetOfFoot()
        {
            TurnTakerController omnitron = GameController.FindVillainTurnTakerController();

            // Only one identifier is stacked, so InterpolationBeam is the single villain card this
            // scenario prepares.
            omnitron.TurnTaker.StackDeck(new string[]
            {
                "InterpolationBeam",
            });
        }

        /// <summary>
        /// All setup happens on the Game before it is returned. Legacy and Tachyon receive cards in
        /// hand only, so neither hero has anything put into play by this method.
        /// </summary>
        private Game Pre_DontShowMessageOnDestroyCriteria()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "TheWraith",
                "Tachyon",
                "WagnerMarsBase",
            });

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            legacy.PutInHand(new string[]
            {
                "BackFistStrike",
                "Thokk",
            });

            HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
            tachyon.PutInHand(new string[]
            {
                "HypersonicAssault",
            });


            return game;
        }

        /// <summary>
        /// Legacy's DangerSense and Tachyon's SynapticInterruption are in play from the start,
        /// before the Post_ step stacks the villain and environment decks.
        /// </summary>
        private Game Pre_ImmuneToDamageModifier()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "Haka",
                "Tachyon",
                "WagnerMarsBase",
            });

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            legacy.PutIntoPlay("DangerSense");

            HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
            tachyon.PutIntoPlay("SynapticInterruption");

            return game;
        }

        private void Post_ImmuneToDamageModifier()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "SlashAndBurn",
            });

            // FindEnvironmentTurnTakerController, like the villain lookup, takes no identifier, so
            // a second lookup is needed to stack a card on the environment deck too.
            TurnTakerController environment = GameController.FindEnvironmentTurnTakerController();

            environment.TurnTaker.StackDeck(new string[]
            {
                "FireInTheBiosphere",
            });
        }


        private Game Pre_ForcedDiscard()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "TheWraith",
                "Tachyon",
                "WagnerMarsBase",
            });

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            // MoveAllCards receives Legacy's hand first and deck second, which empties the hand
            // into the deck so Legacy starts with no cards in hand.
            legacy.MoveAllCards(legacy.Hand, legacy.Deck);


            return game;
        }

        /// <summary>
        /// Repeats the hand-to-deck move through the live controllers, so cards that reach Legacy's
        /// or Tachyon's hand after the Pre_ step are emptied as well.
        /// </summary>
        private void Post_ForcedDiscard()
        {
            // The hero controller is found by looking up the TurnTaker on GameController.Game by
            // identifier and passing its HeroTurnTaker form.
            HeroTurnTakerController legacy = GameController.FindHeroTurnTakerController(GameController.Game.FindTurnTaker("Legacy").ToHero());
            legacy.TurnTaker.MoveAllCards(legacy.HeroTurnTaker.Hand, legacy.HeroTurnTaker.Deck);

            HeroTurnTakerController tachyon = GameController.FindHeroTurnTakerController(GameController.Game.FindTurnTaker("Tachyon").ToHero());
            // Tachyon's hand is emptied the same way. Legacy's and Tachyon's hands are both
            // emptied, which matches the scenario being about discards.
            tachyon.TurnTaker.MoveAllCards(tachyon.HeroTurnTaker.Hand, tachyon.HeroTurnTaker.Deck);

            TurnTakerController environment = GameController.FindEnvironmentTurnTakerController();
            // PervasiveRedDust is the only card stacked here, and it goes on the environment deck.
            environment.TurnTaker.StackDeck(new string[]
            {
                "PervasiveRedDust",
            });
        }

        private Game Pre_PreventedDamage()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Fanatic",
                "AbsoluteZero",
                "Tachyon",
                "WagnerMarsBase",
            });

            HeroTurnTaker fanatic = game.FindTurnTaker("Fanatic").ToHero();
            // Undaunted, AbsoluteZero's two cards and MeteorStorm are all put into play before the
            // damage below. Any of them that respond to damage are then already present when it is
            // dealt.
            fanatic.PutIntoPlay("Undaunted");

            HeroTurnTaker absoluteZero = game.FindTurnTaker("AbsoluteZero").ToHero();
            absoluteZero.PutIntoPlay(new string[]
            {
                "IsothermicTransducer",
                "NullPointCalibrationUnit"
            });

            // The environment is handled as a plain TurnTaker with no ToHero(), because
            // PutIntoPlay is available on TurnTaker.
            TurnTaker wagnerBase = game.FindTurnTaker("WagnerMarsBase");
            wagnerBase.PutIntoPlay("MeteorStorm");

            HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
            // HypersonicAssault is placed in Tachyon's hand so it is available for the player to
            // use, not active from the start.
            tachyon.PutInHand("HypersonicAssault");

            // Fanatic's character card takes 20 infernal damage with itself as the source, so the
            // scenario begins with her hit points already reduced and no other card credited as
            // the damage source.
            fanatic.CharacterCard.TakeDamage(20, fanatic.CharacterCard, DamageType.Infernal);

            return game;
        }

        private void Post_PreventedDamage()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            // BladeBattalion is the only card stacked. The platform damage that follows uses the
            // same lookup as the other Post_ methods.
            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "BladeBattalion",
            });

            // This call still throws if no MobileDefensePlatform is in play when it runs.
            GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First().TakeDamage(9, baronBlade.CharacterCard, DamageType.Melee);
        }

        private Game Pre_IncapacitatedWithExtraActions()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Haka",
                "Bunker",
                "AbsoluteZero",
                "Tachyon",
                "RuinsOfAtlantis",
            });

            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();
            // OmniCannon is put into play before the self-damage below, so it is already in play
            // when that damage is dealt.
            bunker.PutIntoPlay("OmniCannon");

            TurnTaker ruinsOfAtlantis = game.FindTurnTaker("RuinsOfAtlantis");
            // The environment card goes in as a plain TurnTaker call, since no hero-only method is
            // needed.
            ruinsOfAtlantis.PutIntoPlay("ThePillarsOfHercules");



            // Bunker takes a fixed 26 infernal damage from its own character card. How far that
            // lowers Bunker depends on Bunker's starting hit points, which this method does not
            // set.
            bunker.CharacterCard.TakeDamage(26, bunker.CharacterCard, DamageType.Infernal);

            return game;
        }

        private void Post_IncapacitatedWithExtraActions()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            // Three villain identifiers are stacked in this order, followed by the usual 9 melee
            // damage to the platform.
            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "BacklashField",
                "FleshRepairNanites",
                "ElementalRedistributor",
            });

            GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First().TakeDamage(9, baronBlade.CharacterCard, DamageType.Melee);
        }


        private Game Pre_OmniCannonDestroyed()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Haka",
                "Bunker",
                "AbsoluteZero",
                "Tachyon",
                "RuinsOfAtlantis",
            });

            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();
            bunker.PutIntoPlay("OmniCannon");
            // Bunker starts with OmniCannon in play and DecommissionedHardware in hand. The Post_
            // step deals no damage and only stacks the villain deck.
            bunker.PutInHand("DecommissionedHardware");

            return game;
        }

        private void Post_OmniCannonDestroyed()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            // Two villain identifiers are stacked, in this order.
            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "FleshRepairNanites",
                "DeviousDisruption",
            });
        }

        private Game Pre_CitizenSummer()
        {
            Game game = new Game(new string[]
            {
                "CitizenDawn",
                "Haka",
                "Bunker",
                "AbsoluteZero",
                "RuinsOfAtlantis",
            });

            TurnTaker dawn = game.FindTurnTaker("CitizenDawn");

            // CitizenDawn's deck is stacked already in the Pre_ step, through the TurnTaker itself
            // rather than a controller.
            dawn.StackDeck(new string[]
            {
                "CitizenSummer",
            });

            return game;
        }

        private void Post_CitizenSummer()
        {
            TurnTakerController citizen = GameController.FindVillainTurnTakerController();

            // CitizenSummer is stacked again here through the villain controller, so both the Pre_
            // and the Post_ step ask for the same card.
            citizen.TurnTaker.StackDeck(new string[]
            {
                "CitizenSummer",
            });
        }

        private Game Pre_MakeDecisionsUpgrade()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "TheWraith",
                "Bunker",
                "AbsoluteZero",
                "RuinsOfAtlantis",
            });

            // These turn takers are kept as plain TurnTaker because only PutIntoPlay is called on
            // them.
            TurnTaker bunker = game.FindTurnTaker("Bunker");
            bunker.PutIntoPlay("FlakCannon");

            TurnTaker absoluteZero = game.FindTurnTaker("AbsoluteZero");
            absoluteZero.PutIntoPlay("FocusedApertures");

            TurnTaker wraith = game.FindTurnTaker("TheWraith");
            wraith.PutIntoPlay("MicroTargetingComputer");

            return game;
        }

        private void Post_MakeDecisionsUpgrade()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            // DeviousDisruption appears twice, so two entries with the same identifier are passed
            // to StackDeck.
            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "DeviousDisruption",
                "DeviousDisruption",
            });

            TurnTakerController environment = GameController.FindEnvironmentTurnTakerController();

            // The environment gets PhosphorescentChamber stacked alongside the two villain
            // entries.
            environment.TurnTaker.StackDeck(new string[]
            {
                "PhosphorescentChamber",
            });
        }

        private Game Pre_MakeDecisionsUpgrade2()
        {
            Game game = new Game(new string[]
            {
                "CitizenDawn",
                "Tempest",
                "Tachyon",
                "AbsoluteZero",
                "InsulaPrimalis",
            });

            HeroTurnTaker tempest = game.FindTurnTaker("Tempest").ToHero();
            // Tempest starts with one card in hand and one in play. Tachyon and AbsoluteZero are
            // set up below with cards in hand and in play respectively.
            tempest.PutInHand("ReclaimFromTheDeep");
            tempest.PutIntoPlay("GeneBoundShackles");

            HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
            tachyon.PutInHand(new string[]
            {
                "FleetOfFoot",
                "SynapticInterruption",
            });

            HeroTurnTaker absoluteZero = game.FindTurnTaker("AbsoluteZero").ToHero();
            absoluteZero.PutIntoPlay("FocusedApertures");

            return game;
        }

        private void Post_MakeDecisionsUpgrade2()
        {
            TurnTakerController citizen = GameController.FindVillainTurnTakerController();

            // One villain card and one environment card are stacked, each through its own
            // controller lookup.
            citizen.TurnTaker.StackDeck(new string[]
            {
                "CitizenTears",
            });

            TurnTakerController environment = GameController.FindEnvironmentTurnTakerController();

            environment.TurnTaker.StackDeck(new string[]
            {
                "PrimordialPlantLife",
            });
        }

        private Game Pre_BacklashCannotDealDamage()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "Ra",
                "Haka",
                "InsulaPrimalis",
            });

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            // InspiringPresence stays in Legacy's hand here. Pre_NoneButton, by contrast, puts it
            // into play.
            legacy.PutInHand("InspiringPresence");

            HeroTurnTaker ra = game.FindTurnTaker("Ra").ToHero();
            ra.PutIntoPlay("ImbuedFire");

            HeroTurnTaker haka = game.FindTurnTaker("Haka").ToHero();
            // Haka holds GroundPound while Ra already has ImbuedFire in play.
            haka.PutInHand("GroundPound");

            return game;
        }

        private void Post_BacklashCannotDealDamage()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "BacklashField",
            });

            // The platform takes the same 9 melee damage as in the other BaronBlade scenarios,
            // after BacklashField is stacked.
            GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First().TakeDamage(9, baronBlade.CharacterCard, DamageType.Melee);
        }

        /// <summary>
        /// Uses the same decks and the same Legacy and Ra setup as Pre_BacklashCannotDealDamage.
        /// Haka gets no card, and the environment starts with ObsidianField in play.
        /// </summary>
        private Game Pre_AllTypesOfModifiers()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "Ra",
                "Haka",
                "InsulaPrimalis",
            });

            HeroTurnTaker legacy = game.FindTurnTaker("Legacy").ToHero();
            legacy.PutInHand("InspiringPresence");

            HeroTurnTaker ra = game.FindTurnTaker("Ra").ToHero();
            ra.PutIntoPlay("ImbuedFire");

            TurnTaker insula = game.FindTurnTaker("InsulaPrimalis");
            insula.PutIntoPlay("ObsidianField");

            return game;
        }

        private void Post_AllTypesOfModifiers()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "LivingForceField",
            });

            // LivingForceField is stacked before the platform takes 9 melee damage; the same throw
            // on a missing platform applies.
            GameController.FindCardsWhere((Card c) => c.Identifier == "MobileDefensePlatform" && c.IsInPlay).First().TakeDamage(9, baronBlade.CharacterCard, DamageType.Melee);
        }

        private Game Pre_NoneButton()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "Ra",
                "Haka",
                "WagnerMarsBase",
            });

            TurnTaker wagner = game.FindTurnTaker("WagnerMarsBase");
            // The environment's PervasiveRedDust is in play from the start.
            wagner.PutIntoPlay("PervasiveRedDust");

            TurnTaker legacy = game.FindTurnTaker("Legacy");
            legacy.PutIntoPlay("InspiringPresence");
            // PutInTrash places a card in the trash rather than in play. Legacy starts with one
            // card in play and one in trash, while Ra and Haka each start with one card in trash.
            legacy.PutInTrash("TheLegacyRing");

            TurnTaker ra = game.FindTurnTaker("Ra");
            ra.PutInTrash("TheStaffOfRa");

            TurnTaker haka = game.FindTurnTaker("Haka");
            haka.PutInTrash("Mere");

            return game;
        }

        private void Post_NoneButton()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            // Only FleshRepairNanites is stacked, and no damage is dealt in this Post_ step.
            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "FleshRepairNanites",
            });
        }


        private Game Pre_Excavation()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Ra",
                "Legacy",
                "Haka",
                "WagnerMarsBase",
            });

            TurnTaker wagner = game.FindTurnTaker("WagnerMarsBase");
            // This PutInTrash overload takes several identifiers as separate arguments instead of
            // a string array, putting three environment cards in the trash.
            wagner.PutInTrash("PervasiveRedDust", "FireInTheBiosphere", "SelfDestructSequence");

            HeroTurnTaker ra = game.FindTurnTaker("Ra").ToHero();
            // Excavation goes to Ra's hand. All setup for this scenario is done on the Game.
            ra.PutInHand("Excavation");

            return game;
        }
        private Game Pre_OriginalDamageIfSkipCardSelected()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Bunker",
                "Legacy",
                "Tachyon",
                "WagnerMarsBase",
            });

            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();
            // GrenadeLauncher, InspiringPresence and SynapticInterruption are all in play before
            // the Post_ step stacks two villain cards.
            bunker.PutIntoPlay("GrenadeLauncher");

            TurnTaker legacy = game.FindTurnTaker("Legacy");
            legacy.PutIntoPlay("InspiringPresence");

            TurnTaker tachyon = game.FindTurnTaker("Tachyon");
            tachyon.PutIntoPlay("SynapticInterruption");

            return game;
        }

        private void Post_OriginalDamageIfSkipCardSelected()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "DeviousDisruption",
                "FleshRepairNanites",
            });
        }

        private Game Pre_CitizenDawnDestroysEverything()
        {
            Game game = new Game(new string[]
            {
                "CitizenDawn",
                "Bunker",
                "Legacy",
                "Tachyon",
                "WagnerMarsBase",
            });

            // Cards are put into play across three heroes and the environment, so this scenario
            // starts with more cards in play than most others here.
            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();
            bunker.PutIntoPlay("GrenadeLauncher");

            TurnTaker legacy = game.FindTurnTaker("Legacy");
            legacy.PutIntoPlay(new string[]
            {
                "InspiringPresence",
                "TheLegacyRing",
            });

            TurnTaker tachyon = game.FindTurnTaker("Tachyon");
            tachyon.PutIntoPlay(new string[]
            {
                "SynapticInterruption",
                "HUDGoggles",
            });

            TurnTaker wagner = game.FindTurnTaker("WagnerMarsBase");
            wagner.PutIntoPlay("OxygenLeak");

            return game;
        }

        private void Post_CitizenDawnDestroysEverything()
        {
            TurnTakerController citizen = GameController.FindVillainTurnTakerController();

            // Two identifiers are stacked on the CitizenDawn deck, in this order.
            citizen.TurnTaker.StackDeck(new string[]
            {
                "CitizenHammer",
                "DevastatingAurora",
            });
        }

        private Game Pre_ChooseForMeButton()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Legacy",
                "Ra",
                "Bunker",
                "WagnerMarsBase",
            });

            TurnTaker wagner = game.FindTurnTaker("WagnerMarsBase");
            wagner.PutIntoPlay("PervasiveRedDust");

            TurnTaker legacy = game.FindTurnTaker("Legacy");
            // Legacy and Ra each get one card in play, while Bunker's two cards go to the trash
            // below.
            legacy.PutIntoPlay("TheLegacyRing");

            TurnTaker ra = game.FindTurnTaker("Ra");
            ra.PutIntoPlay("TheStaffOfRa");

            TurnTaker bunker = game.FindTurnTaker("Bunker");
            // Both identifiers go to Bunker's trash in a single call.
            bunker.PutInTrash("FlakCannon", "GrenadeLauncher");

            return game;
        }

        private void Post_ChooseForMeButton()
        {
            TurnTakerController baronBlade = GameController.FindVillainTurnTakerController();

            // Only FleshRepairNanites is stacked for this scenario.
            baronBlade.TurnTaker.StackDeck(new string[]
            {
                "FleshRepairNanites",
            });
        }

        private Game Pre_DimUnusableCards()
        {
            Game game = new Game(new string[]
            {
                "BaronBlade",
                "Bunker",
                "Legacy",
                "Tachyon",
                "WagnerMarsBase",
            });

            HeroTurnTaker bunker = game.FindTurnTaker("Bunker").ToHero();
            bunker.PutIntoPlay("GrenadeLauncher");
            // The same identifier is passed to both PutIntoPlay and PutInHand, so the setup asks
            // for a GrenadeLauncher in play and another in hand.
            bunker.PutInHand("GrenadeLauncher");

            return game;
        }

        private Game Pre_PromoCharacters()
        {
            // Maps a deck identifier to the character identifier to use for it. Dictionary.Add
            // throws ArgumentException on a repeated key. TheVisionary has no entry, so it gets no
            // promo mapping.
            Dictionary<string, string> promos = new Dictionary<string, string>();
            promos.Add("Omnitron", "CosmicOmnitronCharacter");
            promos.Add("Bunker", "GIBunkerCharacter");
            promos.Add("Tachyon", "TheSuperScientificTachyonCharacter");
            promos.Add("TheWraith", "RookCityWraithCharacter");
            promos.Add("Legacy", "YoungLegacyCharacter");

            // This is the only scenario that uses the three-argument Game constructor, passing
            // false and the promo map along with seven deck identifiers.
            Game game = new Game( new string[]
            {
                "Omnitron",
                "Bunker",
                "TheWraith",
                "Legacy",
                "TheVisionary",
                "Tachyon",
                "WagnerMarsBase",
            }, false, promos);


            // From here on the scenario uses this class's helper methods, which take the game and
            // a turn taker identifier, instead of finding TurnTakers directly.
            PutIntoPlay(game, "WagnerMarsBase", "MeteorStorm");

            PutIntoPlay(game, "Tachyon", "HUDGoggles");
            // Eight Tachyon cards go to the trash in one call, while HUDGoggles stays in play.
            PutInTrash(game, "Tachyon", "AcceleratedAssault", "BlindingSpeed", "FleetOfFoot", "NimbleStrike", "QuickInsight", "SuckerPunch", "SupersonicResponse", "SynapticInterruption");
            // LightspeedBarrage and SonicVortex are placed in hand through two separate calls.
            PutInHand(game, "Tachyon", "LightspeedBarrage");
            PutInHand(game, "Tachyon", "SonicVortex");

            // The value 22 is passed for each of the five hero identifiers. Omnitron and
            // WagnerMarsBase are left as the constructor made them.
            SetHitPoints(game, "Bunker", 22);
            SetHitPoints(game, "TheWraith", 22);
            SetHitPoints(game, "Legacy", 22);
            SetHitPoints(game, "TheVisionary", 22);
            SetHitPoints(game, "Tachyon", 22);

            return game;
        }
    }
}
