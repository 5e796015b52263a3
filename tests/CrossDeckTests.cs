/*
 * Drives seeded games through GameController and TestGame to check behaviour that involves more
 * than one deck. Each test builds a game from a list of deck identifiers, steps it with
 * TestGame.Run over the controller's action coroutines, and observes it through the journal, card
 * locations and OnDidPerformAction handlers. Saved games are round-tripped with BinaryFormatter,
 * then compared card by card with AssertSameCards against the game they came from.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Controller.Achievements;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// Jobs that span decks: advanced games, promo variants, promo unlocks, achievements and saved
    /// games.
    /// </summary>
    public class CrossDeckTests
    {
        /// <summary>
        /// Villain first and environment last, with three heroes between them, so H is 3 wherever
        /// these decks are used.
        /// </summary>
        private static readonly string[] BaronAndThreeHeroes = { "BaronBlade", "Legacy", "Bunker", "Tachyon", "Megalopolis" };

        [Fact]
        public void AdvancedBaronBladeDiscardsHMinusTwoCardsAtTheEndOfHisTurn()
        {
            // The same seeded game runs without and then with advanced mode, so the advanced flag
            // is the only difference between the two passes.
            foreach (bool advanced in new[] { false, true })
            {
                GameController gameController = TestGame.Create(BaronAndThreeHeroes, 2, advanced);
                TurnTaker baron = gameController.Game.FindTurnTaker("BaronBlade");
                TestGame.Run(gameController, gameController.StartGame());
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());
                // The first phase entered after StartGame is Baron Blade's start phase, and this
                // second step reaches his play phase, as the next assertion checks.
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());
                Assert.True(gameController.ActiveTurnPhase.IsPlayCard);
                // The top card and deck size are taken before the end phase, so the assertions
                // below can see exactly what the end phase moved.
                Card top = baron.Deck.TopCard;
                int deck = baron.Deck.NumberOfCards;

                // Into Baron Blade's end phase, with no card played: H = 3 heroes, so advanced
                // discards 3 - 2 = 1 card from the top of his deck.
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());

                Assert.True(gameController.ActiveTurnPhase.IsEnd);
                // In the plain game the top card stays in the deck and the trash stays empty; in
                // advanced, that card is the one discarded.
                Assert.Equal(advanced ? baron.Trash : baron.Deck, top.Location);
                Assert.Equal(advanced ? 1 : 0, baron.Trash.NumberOfCards);
                Assert.Equal(deck - (advanced ? 1 : 0), baron.Deck.NumberOfCards);
            }
        }

        [Fact]
        public void MadBomberBladeGameIsPlayedToItsEnd()
        {
            // The dictionary maps a deck identifier to the promo character card that replaces the
            // deck's usual one.
            GameController gameController = TestGame.Create(BaronAndThreeHeroes, 4, false, new Dictionary<string, string> { { "BaronBlade", "MadBomberBladeCharacter" } });
            TurnTaker baron = gameController.Game.FindTurnTaker("BaronBlade");
            Card madBomber = baron.CharacterCard;

            GameOverAction gameOver = TestGame.PlayToEnd(gameController);

            Assert.NotNull(gameOver);
            Assert.True(gameController.IsGameOver);
            // The promo's front side puts each villain target played under its character card.
            Assert.Contains(gameController.Game.Journal.MoveCardEntries(), e => e.ToLocation == madBomber.UnderLocation && e.Card.MaximumHitPoints.HasValue);
        }

        [Fact]
        public void BunkerPlayingAllThreeModesDoesNotUnlockGIBunkerWhenTheViewHasItUnlocked()
        {
            GameController gameController = TestGame.Create(BaronAndThreeHeroes, 3);
            // The view answers true only for this key, so the game sees GI Bunker as already
            // unlocked.
            gameController.OnGetBooleanFromView += key => key == "GIBunkerCharacterHasBeenUnlocked";
            bool unlocked = false;
            gameController.OnDidPerformAction += a =>
            {
                // Set if any UnlockPromoCardAction is performed at any point in the game.
                unlocked |= a is UnlockPromoCardAction;
                return TestGame.Nothing();
            };
            TestGame.Run(gameController, gameController.StartGame());
            TurnTakerController bunker = gameController.FindTurnTakerController("Bunker");

            Card turret = bunker.TurnTaker.GetCardByIdentifier("TurretMode");
            TestGame.Run(gameController, gameController.PlayCard(bunker, bunker.TurnTaker.GetCardByIdentifier("UpgradeMode")));
            // Turret Mode destroys Upgrade Mode as it comes in; it forbids Bunker's plays, so it
            // goes before Recharge Mode is played.
            TestGame.Run(gameController, gameController.PlayCard(bunker, turret));
            // Turret Mode is destroyed through its controller, clearing the restriction before
            // Recharge Mode is played.
            TestGame.Run(gameController, gameController.DestroyCard(gameController.FindCardController(turret)));
            TestGame.Run(gameController, gameController.PlayCard(bunker, bunker.TurnTaker.GetCardByIdentifier("RechargeMode")));

            // Three mode plays meet the unlock condition, and IsPromoCardUnlocked reports true
            // through the view's answer, yet no UnlockPromoCardAction is performed.
            Assert.Equal(3, gameController.Game.Journal.PlayCardEntries().Count(e => e.CardPlayed.IsMode));
            Assert.True(gameController.IsPromoCardUnlocked("GIBunkerCharacter"));
            Assert.False(unlocked);
        }

        [Fact]
        public void PlayingHeroCardsUnlocksAndIncrementsAchievements()
        {
            GameController gameController = TestGame.Create(BaronAndThreeHeroes, 3);
            Achievement threeHeroCards = new Achievement("PlayThreeHeroCardsInOneGame");
            // Progress starts at 40, so one increment per play across five plays brings it to 45,
            // still short of unlocking.
            Achievement hundredCards = new Achievement("PlayOneHundredCards", false, 40);
            List<GameAction> actions = new List<GameAction>();
            gameController.OnDidPerformAction += a =>
            {
                if (a is UnlockAchievementAction || a is IncrementAchievementAction)
                {
                    actions.Add(a);
                }
                return TestGame.Nothing();
            };
            TestGame.Run(gameController, gameController.StartGame());
            // The achievements are loaded after StartGame, so only the plays below count toward
            // them; that is why progress reads 45 rather than more.
            gameController.LoadAchievementControllers(new[] { threeHeroCards, hundredCards });
            TurnTakerController legacy = gameController.FindTurnTakerController("Legacy");
            TurnTakerController baron = gameController.FindTurnTakerController("BaronBlade");

            // A villain card counts for the hundred but is no hero card.
            TestGame.Run(gameController, gameController.PlayCard(baron, baron.TurnTaker.GetCardByIdentifier("LivingForceField")));
            TestGame.Run(gameController, gameController.PlayCard(legacy, legacy.TurnTaker.GetCardByIdentifier("DangerSense")));
            TestGame.Run(gameController, gameController.PlayCard(legacy, legacy.TurnTaker.GetCardByIdentifier("Fortitude")));
            // So far only Danger Sense and Fortitude are hero cards, two of the three needed.
            Assert.False(threeHeroCards.IsUnlocked);
            TestGame.Run(gameController, gameController.PlayCard(legacy, legacy.TurnTaker.GetCardByIdentifier("TheLegacyRing")));
            TestGame.Run(gameController, gameController.PlayCard(legacy, legacy.TurnTaker.GetCardByIdentifier("TakeDown")));

            // The Legacy Ring was the third hero card; Take Down, a fourth, must not unlock the
            // achievement again, which the single-unlock assertion below checks.
            Assert.True(threeHeroCards.IsUnlocked);
            Assert.Equal(45, hundredCards.Progress);
            Assert.False(hundredCards.IsUnlocked);
            UnlockAchievementAction unlock = Assert.Single(actions.OfType<UnlockAchievementAction>());
            Assert.Same(threeHeroCards, unlock.AchievementController.Achievement);
            // Each of the five plays, the villain card included, adds exactly 1 to the
            // hundred-card achievement.
            Assert.Equal(5, actions.OfType<IncrementAchievementAction>().Count(a => a.AchievementController.Achievement == hundredCards && a.Amount == 1));
        }

        [Fact]
        public void GameSavedMidTurnIsRestoredAndPlayedToItsEnd()
        {
            // GI Bunker is used here so the save must carry a promo variant through serialization.
            GameController gameController = TestGame.Create(BaronAndThreeHeroes, 6, false, new Dictionary<string, string> { { "Bunker", "GIBunkerCharacter" } });
            TestGame.Run(gameController, gameController.StartGame());
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            // Phases run until round 2 reaches Legacy's play phase, giving a save point in the
            // middle of a hero turn.
            while (gameController.Game.Round < 2 || gameController.ActiveTurnTaker.Identifier != "Legacy" || !gameController.ActiveTurnPhase.IsPlayCard)
            {
                TestGame.RunTurnPhase(gameController);
            }
            HeroTurnTakerController legacy = gameController.FindTurnTakerController("Legacy").ToHero();
            // Legacy plays a card from hand, spending the play phase's action before the save.
            TestGame.Run(gameController, gameController.SelectAndPlayCardFromHand(legacy));
            Assert.False(gameController.CanPerformPhaseAction(gameController.ActiveTurnPhase));
            // Legacy's play count before the save; after resuming, it must be unchanged.
            int legacyPlays = gameController.Game.Journal.PlayCardEntries().Count(e => e.CardPlayed.Owner.Identifier == "Legacy");

            Game saved = gameController.Game;
            Game loaded = SaveAndLoad(saved);

            Assert.NotSame(saved, loaded);
            Assert.Equal(2, loaded.Round);
            Assert.Equal("Legacy", loaded.ActiveTurnTaker.Identifier);
            Assert.True(loaded.ActiveTurnPhase.IsPlayCard);
            AssertSameCards(saved, loaded);
            // The promo survives the round trip on the character card's definition.
            Assert.Equal("GIBunkerCharacter", loaded.FindTurnTaker("Bunker").CharacterCard.Definition.PromoIdentifier);

            // The client resumes with a new controller, StartGame(false) and the phase run again.
            GameController resumed = TestGame.Controller(loaded);
            GameOverAction gameOver = null;
            resumed.OnDidPerformAction += a =>
            {
                if (a is GameOverAction)
                {
                    gameOver = (GameOverAction)a;
                }
                return TestGame.Nothing();
            };
            // The resumed controller chooses the promo's own card controller class for Bunker's
            // character card.
            Assert.Equal("GIBunkerCharacterCardController", resumed.FindCardController(loaded.FindTurnTaker("Bunker").CharacterCard).GetType().Name);
            TestGame.Run(resumed, resumed.StartGame(false));
            // The play phase runs again on the loaded game; with its action already spent, Legacy
            // plays nothing more and play moves on to the power phase.
            TestGame.RunTurnPhase(resumed);

            // The play phase's one action was spent before the save.
            Assert.Equal(legacyPlays, loaded.Journal.PlayCardEntries().Count(e => e.CardPlayed.Owner.Identifier == "Legacy"));
            Assert.Equal("Legacy", resumed.ActiveTurnTaker.Identifier);
            Assert.True(resumed.ActiveTurnPhase.IsUsePower);

            // At most 3000 phases run, so a game that fails to end fails the test rather than
            // looping for ever; gameOver is set by the handler above.
            for (int i = 0; i < 3000 && !resumed.IsGameOver; i++)
            {
                TestGame.RunTurnPhase(resumed);
            }
            Assert.NotNull(gameOver);
            // The resumed controller plays on the loaded Game object, so its round passing 2 shows
            // that play carried on from the save.
            Assert.True(loaded.Round > 2);
        }

        [Fact]
        public void RecordGameStateKeepsACopyOfTheGameMidGame()
        {
            GameController gameController = TestGame.Create(BaronAndThreeHeroes, 6);
            TestGame.Run(gameController, gameController.StartGame());
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            // Twelve phases past the first one, so the game is well underway when its state is
            // recorded.
            for (int i = 0; i < 12; i++)
            {
                TestGame.RunTurnPhase(gameController);
            }
            Game game = gameController.Game;

            // Appends a GameStateJournalEntry that holds a copy of the game.
            game.Journal.RecordGameState();

            GameStateJournalEntry entry = Assert.IsType<GameStateJournalEntry>(game.Journal.Entries.Last());
            Game copy = entry.GameCopy;
            Assert.NotSame(game, copy);
            Assert.Equal(game.Round, copy.Round);
            Assert.Equal(game.ActiveTurnTaker.Identifier, copy.ActiveTurnTaker.Identifier);
            Assert.Equal(game.ActiveTurnPhase.Phase, copy.ActiveTurnPhase.Phase);
            // The copy has one fewer entry than the game, since the game also holds the new state
            // entry and the copy does not.
            Assert.Equal(game.Journal.Entries.Count() - 1, copy.Journal.Entries.Count());
            AssertSameCards(game, copy);

            // The copy stands apart: damage in the game leaves it as it was.
            Card legacy = game.FindTurnTaker("Legacy").CharacterCard;
            int hitPoints = legacy.HitPoints.Value;
            // A null source deals 2 melee damage to Legacy; only the live game should change.
            TestGame.Run(gameController, gameController.DealDamage(null, legacy, 2, DamageType.Melee));
            Assert.Equal(hitPoints - 2, legacy.HitPoints);
            Assert.Equal(hitPoints, copy.FindTurnTaker("Legacy").CharacterCard.HitPoints);
        }

        [Fact]
        public void SuperScientificTachyonWithAnEmptyHandPlaysTwoRevealedCardsThatShareAKeyword()
        {
            Dictionary<string, string> promos = new Dictionary<string, string> { { "Tachyon", "TheSuperScientificTachyonCharacter" } };
            GameController gameController = TestGame.Create(BaronAndThreeHeroes, 2, false, promos);
            TestGame.Run(gameController, gameController.StartGame());
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            HeroTurnTaker tachyon = (HeroTurnTaker)gameController.Game.FindTurnTaker("Tachyon");
            TurnTaker baron = gameController.Game.FindTurnTaker("BaronBlade");
            // Tachyon's hand is emptied into the trash to meet the power's empty-hand case.
            tachyon.MoveAllCards(tachyon.Hand, tachyon.Trash);
            List<Card> turrets = baron.GetCardsWhere(c => c.Identifier == "PoweredRemoteTurret").ToList();
            // Each Powered Remote Turret moves into Baron Blade's deck with the third argument
            // true, placing them where the power's bottom-of-deck reveal finds them.
            turrets.ForEach(c => baron.MoveCard(c, baron.Deck, true));

            // The first turn taker offered is Baron Blade; the two cards revealed from the bottom
            // of his deck are both devices.
            TestGame.Run(gameController, gameController.FindCardController(tachyon.CharacterCard).UsePower(0));

            Assert.All(turrets, c => Assert.Equal(baron.PlayArea, c.Location));
        }

        /// <summary>
        /// Saves and loads a game as the client's GameSerializer does.
        /// </summary>
        [Fact]
        public void WalkThePlankDealsTwoFireDamageToATargetForEachGunInPlay()
        {
            GameController gameController = TestGame.Create(new[] { "LaCapitan", "Expatriette", "Bunker", "Tachyon", "Megalopolis" }, 1);
            TestGame.Run(gameController, gameController.StartGame());
            TurnTakerController expatriette = gameController.FindTurnTakerController("Expatriette");
            // Expatriette's Assault Rifle is played before the handler is attached, so the only
            // fire damage recorded comes from Walk the Plank.
            TestGame.Run(gameController, gameController.PlayCard(expatriette, expatriette.TurnTaker.FindCard("AssaultRifle"), true));
            List<DealDamageAction> fire = new List<DealDamageAction>();
            gameController.OnDidPerformAction += a =>
            {
                DealDamageAction dd = a as DealDamageAction;
                if (dd != null && dd.DamageType == DamageType.Fire)
                {
                    fire.Add(dd);
                }
                return TestGame.Nothing();
            };
            TurnTakerController laCapitan = gameController.FindTurnTakerController("LaCapitan");

            TestGame.Run(gameController, gameController.PlayCard(laCapitan, laCapitan.TurnTaker.FindCard("WalkThePlank")));

            // With one gun in play, Walk the Plank deals exactly one fire damage action of 2.
            Assert.Equal(2, Assert.Single(fire).Amount);
        }

        private static Game SaveAndLoad(Game game)
        {
            // Serializes the game into memory and reads it back, giving a separate object graph
            // that the tests compare with the original.
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // Simple assembly style writes assembly names without version information.
                formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                formatter.Serialize(stream, game);
                // Rewinds the stream so Deserialize reads from the start of what was just written.
                stream.Position = 0;
                return (Game)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Every card of the copy stands where the original does, with its HP, side and definition.
        /// </summary>
        private static void AssertSameCards(Game original, Game copy)
        {
            // Cards are paired by index, so both games must list their cards in the same order.
            List<Card> originals = original.GetAllCards().ToList();
            List<Card> copies = copy.GetAllCards().ToList();
            Assert.Equal(originals.Count, copies.Count);
            for (int i = 0; i < originals.Count; i++)
            {
                Assert.NotSame(originals[i], copies[i]);
                Assert.Equal(originals[i].Identifier, copies[i].Identifier);
                // Definitions are expected to be the same instances in both games, while the cards
                // themselves must be distinct objects.
                Assert.Same(originals[i].Definition, copies[i].Definition);
                // Locations belong to different games, so they are compared by name and owner
                // identifier rather than by reference.
                Assert.Equal(originals[i].Location.Name, copies[i].Location.Name);
                Assert.Equal(originals[i].Location.OwnerTurnTaker.Identifier, copies[i].Location.OwnerTurnTaker.Identifier);
                // Matching a card's position within its location checks deck and pile order, not
                // just membership.
                Assert.Equal(originals[i].Location.Cards.ToList().IndexOf(originals[i]), copies[i].Location.Cards.ToList().IndexOf(copies[i]));
                Assert.Equal(originals[i].HitPoints, copies[i].HitPoints);
                Assert.Equal(originals[i].IsFlipped, copies[i].IsFlipped);
            }
        }
    }
}
