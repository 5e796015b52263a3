/*
 * Checks single engine rules in small games or on their own. These cover card definitions parsed
 * from JSON, promo substitution when a Game is built, controller lookup, the turn phase the
 * journal records for damage, turn and round order, a lowest-HP query, and drawing under the Never
 * auto-draw policy.
 */
using System;
using System.Linq;
using Boomlagoon.JSON;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    public class EngineCoreTests
    {
        [Fact]
        public void CardDefinitionDefaultsMissingOptionalKeysAndReadsASingleString()
        {
            // Hit points are absent, and keywords are given as one string rather than an array.
            CardDefinition card = new CardDefinition(JSONObject.Parse("{\"identifier\":\"Plain\",\"title\":\"Plain\",\"count\":2,\"keywords\":\"ongoing\"}"));

            Assert.Equal(2, card.Count);
            Assert.Null(card.HitPoints);
            Assert.True(card.IsRealCard);
            Assert.False(card.IsCharacter);
            // A single keyword string becomes a one-element list, and FlippedKeywords defaults to
            // the same keywords.
            Assert.Equal(new[] { "ongoing" }, card.Keywords);
            Assert.Equal(card.Keywords, card.FlippedKeywords);
        }

        [Fact]
        public void CardDefinitionRejectsAMalformedValue()
        {
            // A string count that cannot be read as a number throws FormatException instead of
            // defaulting.
            Assert.Throws<FormatException>(() => new CardDefinition(JSONObject.Parse("{\"identifier\":\"Bad\",\"title\":\"Bad\",\"count\":\"three\"}")));
        }

        [Fact]
        public void PromoVariantTakesThePlaceOfTheCharacterCard()
        {
            Game game = new Game(new[] { "BaronBlade", "Bunker", "Megalopolis" }, false, new System.Collections.Generic.Dictionary<string, string> { { "Bunker", "GIBunkerCharacter" } }, 3);

            TurnTaker bunker = game.FindTurnTaker("Bunker");
            Assert.Equal("GIBunkerCharacter", bunker.CharacterCard.Identifier);
            // Bunker has exactly one character card, so the promo replaces the usual one rather
            // than joining it.
            Assert.Single(bunker.GetAllCards(), c => c.IsCharacter);
        }

        [Fact]
        public void ControllersFollowTheNamingConventionWithFallbacks()
        {
            GameController gameController = TestGame.Create(new[] { "BaronBlade", "Legacy", "Megalopolis" });

            // Assert.IsType matches the exact type, so these lookups must land on the general
            // controller classes.
            Assert.IsType<HeroTurnTakerController>(gameController.FindTurnTakerController("Legacy"));
            Assert.IsType<TurnTakerController>(gameController.FindEnvironmentTurnTakerController());
            Card legacyCharacter = gameController.FindTurnTakerController("Legacy").CharacterCard;
            Assert.IsType<HeroCharacterCardController>(gameController.FindCardController(legacyCharacter));
            // Every card in the game has a controller, and that controller points back to the same
            // card.
            Assert.All(gameController.Game.GetAllCards(), c => Assert.Same(c, gameController.FindCardController(c).Card));
        }

        [Fact]
        public void DamageDealtDuringSetupIsNotSinceAnyonesLastTurn()
        {
            GameController gameController = TestGame.Create(new[] { "BaronBlade", "Legacy", "Megalopolis" });
            TestGame.Run(gameController, gameController.StartGame());
            Card baron = gameController.FindVillainTurnTakerController().CharacterCard;
            TurnTaker legacy = gameController.Game.FindTurnTaker("Legacy");
            // Damage dealt after StartGame but before any phase is entered carries no turn phase
            // in the journal.
            TestGame.Run(gameController, gameController.DealDamage(baron, legacy.CharacterCard, 1, DamageType.Melee));
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            TestGame.Run(gameController, gameController.DealDamage(baron, legacy.CharacterCard, 2, DamageType.Melee));

            Assert.Null(gameController.Game.Journal.DealDamageEntries().First().TurnPhase);
            // Only the 2 damage dealt during Baron Blade's start phase counts as since Legacy's
            // last turn; the setup damage of 1 does not.
            Assert.Equal(new[] { 2 }, gameController.Game.Journal.DealDamageEntriesToTargetSinceLastTurn(legacy.CharacterCard, legacy).Select(e => e.Amount));
        }

        [Fact]
        public void TurnPhasesRunInTurnOrderAndCountRounds()
        {
            GameController gameController = TestGame.Create(new[] { "BaronBlade", "Legacy", "Megalopolis" });
            TestGame.Run(gameController, gameController.StartGame());

            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            Assert.Equal("BaronBlade", gameController.Game.ActiveTurnTaker.Identifier);
            Assert.Equal(Phase.Start, gameController.Game.ActiveTurnPhase.Phase);
            Assert.Equal(1, gameController.Game.Round);

            for (int i = 0; i < 3; i++)
            {
                // Three steps from Baron Blade's start phase reach Legacy's start phase, so his
                // turn spans three phases.
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            }
            Assert.Equal("Legacy", gameController.Game.ActiveTurnTaker.Identifier);
            Assert.Equal(Phase.Start, gameController.Game.ActiveTurnPhase.Phase);

            for (int i = 0; i < 8; i++)
            {
                // Eight more steps cover the rest of Legacy's turn and the environment's turn,
                // then return to Baron Blade and begin round 2.
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            }
            Assert.Equal("BaronBlade", gameController.Game.ActiveTurnTaker.Identifier);
            Assert.Equal(2, gameController.Game.Round);
        }

        [Fact]
        public void LowestHitPointsCountAsUniqueWhenEveryMatchingTargetIsAboutToBeDestroyed()
        {
            GameController gameController = TestGame.Create(new[] { "BaronBlade", "Legacy", "Megalopolis" });
            TestGame.Run(gameController, gameController.StartGame());
            Card legacy = gameController.FindTurnTakerController("Legacy").CharacterCard;
            // At 0 HP, Legacy is about to be destroyed, yet as the only target the predicate
            // matches he still counts as the unique lowest.
            legacy.SetHitPoints(0);

            Assert.True(gameController.IsLowestHitPointsUnique(c => c == legacy));
        }

        [Fact]
        public void RequiredDrawsAreDrawnWithoutAskingWhenAutoDrawIsOff()
        {
            GameController gameController = TestGame.Create(new[] { "BaronBlade", "Legacy", "Megalopolis" });
            TestGame.Run(gameController, gameController.StartGame());
            // Never turns off automatic drawing for the hero player.
            gameController.PlayerPolicies.AutoDrawCards = Handelabra.Sentinels.Engine.AlwaysSmartNever.Never;
            HeroTurnTakerController legacy = gameController.FindTurnTakerController("Legacy").ToHero();
            int before = legacy.HeroTurnTaker.Hand.Cards.Count();

            // Asks for 2 draws with 1 required; the hand must grow, showing that the required draw
            // happens even under the Never policy.
            TestGame.Run(gameController, gameController.SelectHeroToDrawCards(legacy, 2, requiredDraws: 1));

            Assert.True(legacy.HeroTurnTaker.Hand.Cards.Count() > before);
        }
    }
}
