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
        public void DeckListLoadsIntoItsDefinitions()
        {
            DeckDefinition deck = DeckDefinitionCache.GetDeckDefinition("BaronBlade");

            Assert.Equal("Baron Blade", deck.Name);
            Assert.Equal(DeckDefinition.DeckKind.Villain, deck.Kind);
            Assert.Contains("BaronBladeCharacter", deck.InitialCardIdentifiers);
            CardDefinition platform = deck.CardDefinitions.Single(c => c.Identifier == "MobileDefensePlatform");
            Assert.Contains("device", platform.Keywords);
            Assert.True(platform.HitPoints > 0);
            Assert.Contains(deck.PromoCardDefinitions, c => c.PromoIdentifier == "MadBomberBladeCharacter");
        }

        [Fact]
        public void CardDefinitionDefaultsMissingOptionalKeysAndReadsASingleString()
        {
            CardDefinition card = new CardDefinition(JSONObject.Parse("{\"identifier\":\"Plain\",\"title\":\"Plain\",\"count\":2,\"keywords\":\"ongoing\"}"));

            Assert.Equal(2, card.Count);
            Assert.Null(card.HitPoints);
            Assert.True(card.IsRealCard);
            Assert.False(card.IsCharacter);
            Assert.Equal(new[] { "ongoing" }, card.Keywords);
            Assert.Equal(card.Keywords, card.FlippedKeywords);
        }

        [Fact]
        public void CardDefinitionRejectsAMalformedValue()
        {
            Assert.Throws<FormatException>(() => new CardDefinition(JSONObject.Parse("{\"identifier\":\"Bad\",\"title\":\"Bad\",\"count\":\"three\"}")));
        }

        [Fact]
        public void GameBuildsTurnTakersFromTheirDeckLists()
        {
            Game game = new Game(new[] { "BaronBlade", "Legacy", "Megalopolis" }, randomSeed: 7);

            Assert.Equal(1, game.H);
            TurnTaker baron = game.FindTurnTaker("BaronBlade");
            Assert.Equal(baron.PlayArea, baron.CharacterCard.Location);
            HeroTurnTaker legacy = (HeroTurnTaker)game.FindTurnTaker("Legacy");
            Assert.Equal(4, legacy.NumberOfCardsInHand);
            Assert.Equal(new[] { Phase.Start, Phase.PlayCard, Phase.UsePower, Phase.DrawCard, Phase.End }, legacy.TurnPhases.Select(p => p.Phase));
            int deckSize = legacy.DeckDefinition.CardDefinitions.Where(c => !c.IsCharacter).Sum(c => c.Count);
            Assert.Equal(deckSize, legacy.Deck.NumberOfCards + legacy.NumberOfCardsInHand);
            Assert.Null(game.FindTurnTaker("Megalopolis").CharacterCard);

            Game same = new Game(new[] { "BaronBlade", "Legacy", "Megalopolis" }, randomSeed: 7);
            Assert.Equal(legacy.Deck.Cards.Select(c => c.Identifier), same.FindTurnTaker("Legacy").Deck.Cards.Select(c => c.Identifier));
        }

        [Fact]
        public void PromoVariantTakesThePlaceOfTheCharacterCard()
        {
            Game game = new Game(new[] { "BaronBlade", "Bunker", "Megalopolis" }, false, new System.Collections.Generic.Dictionary<string, string> { { "Bunker", "GIBunkerCharacter" } }, 3);

            TurnTaker bunker = game.FindTurnTaker("Bunker");
            Assert.Equal("GIBunkerCharacter", bunker.CharacterCard.Identifier);
            Assert.Single(bunker.GetAllCards(), c => c.IsCharacter);
        }

        [Fact]
        public void ControllersFollowTheNamingConventionWithFallbacks()
        {
            GameController gameController = TestGame.Create(new[] { "BaronBlade", "Legacy", "Megalopolis" });

            Assert.IsType<HeroTurnTakerController>(gameController.FindTurnTakerController("Legacy"));
            Assert.IsType<TurnTakerController>(gameController.FindEnvironmentTurnTakerController());
            Card legacyCharacter = gameController.FindTurnTakerController("Legacy").CharacterCard;
            Assert.IsType<HeroCharacterCardController>(gameController.FindCardController(legacyCharacter));
            Assert.All(gameController.Game.GetAllCards(), c => Assert.Same(c, gameController.FindCardController(c).Card));
        }

        [Fact]
        public void DamageDealtDuringSetupIsNotSinceAnyonesLastTurn()
        {
            GameController gameController = TestGame.Create(new[] { "BaronBlade", "Legacy", "Megalopolis" });
            TestGame.Run(gameController, gameController.StartGame());
            Card baron = gameController.FindVillainTurnTakerController().CharacterCard;
            TurnTaker legacy = gameController.Game.FindTurnTaker("Legacy");
            TestGame.Run(gameController, gameController.DealDamage(baron, legacy.CharacterCard, 1, DamageType.Melee));
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            TestGame.Run(gameController, gameController.DealDamage(baron, legacy.CharacterCard, 2, DamageType.Melee));

            Assert.Null(gameController.Game.Journal.DealDamageEntries().First().TurnPhase);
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
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            }
            Assert.Equal("Legacy", gameController.Game.ActiveTurnTaker.Identifier);
            Assert.Equal(Phase.Start, gameController.Game.ActiveTurnPhase.Phase);

            for (int i = 0; i < 8; i++)
            {
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            }
            Assert.Equal("BaronBlade", gameController.Game.ActiveTurnTaker.Identifier);
            Assert.Equal(2, gameController.Game.Round);
        }
    }
}
