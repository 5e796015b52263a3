/*
 * Checks villain rules by driving the engine's GameController directly. Started builds a game of
 * the villain, Legacy, Bunker, Haka and an environment and runs setup. Each test then applies
 * damage, destruction, plays, moves and phase changes through TestGame.Run and checks card
 * locations, flips, hit points and how the game ended. Endings must be hooked before the action
 * under test, and Results keeps only the successful game overs. A test that needs a second
 * scenario builds a new controller rather than reuse the first. Decisions go to TestGame's default
 * handler, so each outcome follows the fixed seed.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// The rules the villain decks add: their setup, flips and advanced effects, several villain
    /// character cards, cards that cannot be destroyed or cancel plays, and other ways to win or
    /// lose. Every game has three heroes, so H = 3.
    /// </summary>
    public class VillainRuleTests
    {
        /// <summary>
        /// Each row gives the villain, a promo character or null, the advanced flag, the seed, then
        /// the expected non-character cards in play and in the trash in AssertCounts' "key:n" form,
        /// where an empty string means none. Base Omnitron puts nothing out, but his Cosmic promo
        /// puts out one component. The Chairman's row expects five thugs in his trash and nothing
        /// in play.
        /// </summary>
        [Theory]
        [InlineData("Ambuscade", null, false, 1, "device:2", "")]
        [InlineData("Apostate", null, false, 1, "Condemnation:1", "")]
        [InlineData("Apostate", null, true, 1, "Condemnation:1,TomeOfTheUnknowable:1", "")]
        [InlineData("CitizenDawn", null, false, 11, "citizen:2", "")]
        [InlineData("TheDreamer", null, false, 1, "projection:3", "")]
        [InlineData("GloomWeaver", null, false, 1, "zombie:3", "")]
        [InlineData("GloomWeaver", "GloomWeaverSkinWalkerCharacter", false, 1, "PouchOfBones:1", "")]
        [InlineData("GrandWarlordVoss", null, false, 1, "minion:3", "")]
        [InlineData("IronLegacy", null, false, 1, "ongoing:3", "")]
        [InlineData("LaCapitan", null, false, 1, "LaParadojaMagnifica:1", "")]
        [InlineData("TheMatriarch", null, false, 1, "MaskOfTheMatriarch:1", "")]
        [InlineData("MissInformation", null, false, 1, "diversion:1", "")]
        [InlineData("Omnitron", null, false, 1, "", "")]
        [InlineData("Omnitron", "CosmicOmnitronCharacter", false, 1, "component:1", "")]
        [InlineData("PlagueRat", null, false, 1, "PlagueLocus:1", "")]
        [InlineData("Spite", null, false, 1, "SafeHouse:1,victim:1", "")]
        [InlineData("Spite", "SpiteAgentOfGloomCharacter", false, 1, "drug:5,SafeHouse:1,victim:1", "")]
        [InlineData("TheChairman", null, false, 1, "", "thug:5")]
        public void StartGamePutsEachVillainsSetupCardsOut(string villain, string promo, bool advanced, int seed, string inPlay, string inTrash)
        {
            // Setup runs inside StartGame, so every setup card is already placed when Started
            // returns.
            GameController gameController = Started(villain, advanced, promo, seed: seed);
            TurnTaker turnTaker = gameController.Game.FindTurnTaker(villain);
            // Character cards are left out, so only what setup put out is counted.
            List<Card> played = turnTaker.PlayArea.Cards.Where(c => !c.IsCharacter).ToList();

            // AssertCounts also compares totals, so an unlisted extra card fails the row even when
            // each listed key matches.
            AssertCounts(inPlay, played);
            AssertCounts(inTrash, turnTaker.Trash.Cards.ToList());
            // Seed 11 puts Citizen Dare among the first two citizens of Citizen Dawn's deck.
            Assert.DoesNotContain(played, c => c.Identifier == "CitizenDare");
            // Agent of Gloom's drugs start face down; no other setup card does.
            Assert.All(played, c => Assert.Equal(c.IsDrug, c.IsFlipped));
            // The deck's non-character cards must all be found in the deck, the play area or the
            // trash, so setup left none anywhere else, such as under a card or out of the game.
            int deckSize = turnTaker.GetAllCards().Count(c => !c.IsCharacter);
            Assert.Equal(deckSize, turnTaker.Deck.NumberOfCards + played.Count + turnTaker.Trash.NumberOfCards);
            // Setup alone must not end the game.
            Assert.False(gameController.IsGameOver);
        }

        [Fact]
        public void TheEnneadSendsHGodsAndFallsOnlyWhenEachGodInPlayIsDefeated()
        {
            GameController gameController = Started("TheEnnead");
            List<GameOverAction> endings = Endings(gameController);
            TurnTaker ennead = gameController.Game.FindTurnTaker("TheEnnead");
            Card shrine = ennead.FindCard("TheShrineOfTheEnnead");
            // The IsRealCard filter keeps only real character cards; the count check below holds
            // them to H.
            List<Card> gods = ennead.PlayArea.Cards.Where(c => c.IsCharacter && c.IsRealCard).ToList();

            // With H = 3, three gods start in play and six go under the Shrine, 3 + 6 = 9 placed,
            // and none is set out of the game.
            Assert.Equal(3, gods.Count);
            Assert.Equal(6, shrine.UnderLocation.NumberOfCards);
            Assert.All(shrine.UnderLocation.Cards, c => Assert.True(c.IsCharacter));
            Assert.Empty(ennead.OutOfGame.Cards);

            // The Shrine and the gods under it cannot be destroyed.
            Card sleeping = shrine.UnderLocation.TopCard;
            Destroy(gameController, shrine);
            Destroy(gameController, sleeping);
            Assert.True(shrine.IsInPlayAndNotUnderCard);
            // The god is still under the Shrine and not flipped, so the failed destroy did not
            // count as a defeat.
            Assert.Equal(shrine.UnderLocation, sleeping.Location);
            Assert.False(sleeping.IsFlipped);

            // A defeated god flips and stays in play, no longer a target; the heroes win when the
            // last god in play falls, though six still sleep under the Shrine.
            Card legacy = Hero(gameController, "Legacy");
            foreach (Card god in gods)
            {
                // This is checked before each hit, so the game must still be running with three,
                // two and then one god left standing.
                Assert.False(gameController.IsGameOver);
                // A 40-damage hit from Legacy's card serves as a defeat in one blow.
                TestGame.Run(gameController, gameController.DealDamage(legacy, god, 40, DamageType.Melee));
                Assert.True(god.IsFlipped);
                Assert.True(god.IsInPlayAndNotUnderCard);
                Assert.False(god.IsTarget);
            }
            // Results must hold exactly one successful ending, the villain-destroyed victory, and
            // only after the third god.
            Assert.True(gameController.IsGameOver);
            Assert.Equal(new[] { EndingResult.VillainDestroyedVictory }, Results(endings));
        }

        [Fact]
        public void TheChairmanAndTheOperativeMustBothFall()
        {
            // The Chairman first: his defeat is no victory while The Operative stands.
            GameController gameController = Started("TheChairman");
            List<GameOverAction> endings = Endings(gameController);
            TurnTaker chairman = gameController.Game.FindTurnTaker("TheChairman");
            Card operative = chairman.FindCard("TheOperative");
            Card legacy = Hero(gameController, "Legacy");

            TestGame.Run(gameController, gameController.DealDamage(legacy, chairman.CharacterCard, 5, DamageType.Melee));
            // The hit lands and leaves him at 40. Destroy then removes him outright instead of
            // dealing the rest.
            Assert.Equal(40, chairman.CharacterCard.HitPoints);
            Destroy(gameController, chairman.CharacterCard);
            Assert.False(chairman.CharacterCard.IsInPlay);
            Assert.False(gameController.IsGameOver);
            // Results drops cancelled game overs, so this shows that no ending took effect, not
            // that no GameOverAction was raised.
            Assert.Empty(Results(endings));

            TestGame.Run(gameController, gameController.DealDamage(legacy, operative, 40, DamageType.Melee));
            Assert.True(operative.IsFlipped);
            Assert.True(operative.IsInPlay);
            Assert.False(operative.IsTarget);
            // With both fallen in this order, the single ending is an alternate victory. She stays
            // in play, flipped, and is no longer a target.
            Assert.Equal(new[] { EndingResult.AlternateVictory }, Results(endings));

            // The Operative first: she flips, and the game goes on until The Chairman falls.
            gameController = Started("TheChairman");
            endings = Endings(gameController);
            chairman = gameController.Game.FindTurnTaker("TheChairman");
            operative = chairman.FindCard("TheOperative");

            TestGame.Run(gameController, gameController.DealDamage(Hero(gameController, "Legacy"), operative, 40, DamageType.Melee));
            Assert.True(operative.IsFlipped);
            Assert.False(operative.IsTarget);
            Assert.False(gameController.IsGameOver);
            Destroy(gameController, chairman.CharacterCard);
            // In the reverse order, destroying The Chairman after she has flipped ends the game as
            // a villain-destroyed victory.
            Assert.Equal(new[] { EndingResult.VillainDestroyedVictory }, Results(endings));
        }

        /// <summary>
        /// Each row gives the advanced flag, how many underbosses go to the trash, how many go out
        /// of the game, and whether he flips and the game stays winnable. For example, in row
        /// (false, 3, 0, true, true) three underbosses are trashed, the game stays winnable, and he
        /// is flipped once the next phase begins. In the normal game two in the trash do not flip
        /// him; on advanced one is enough.
        /// </summary>
        [Theory]
        [InlineData(false, 2, 0, false, true)]
        [InlineData(false, 3, 0, true, true)]
        [InlineData(true, 1, 0, true, true)]
        [InlineData(false, 0, 3, false, false)]
        [InlineData(true, 0, 4, false, true)]
        public void TheChairmanFlipsOnUnderbossesInTrashAndNeedsEnoughLeftToBeBeaten(bool advanced, int toTrash, int outOfGame, bool flips, bool winnable)
        {
            GameController gameController = Started("TheChairman", advanced);
            TurnTaker chairman = gameController.Game.FindTurnTaker("TheChairman");
            TurnTakerController chairmanController = gameController.FindTurnTakerController("TheChairman");
            // Take and Skip split one list, so no underboss is both trashed and removed from the
            // game.
            List<Card> underbosses = chairman.Deck.Cards.Where(c => c.IsUnderboss).ToList();
            foreach (Card underboss in underbosses.Take(toTrash))
            {
                // MoveCard puts the card straight into the trash rather than destroying it, so
                // only where it ends up matters.
                TestGame.Run(gameController, gameController.MoveCard(chairmanController, underboss, chairman.Trash));
            }
            foreach (Card underboss in underbosses.Skip(toTrash).Take(outOfGame))
            {
                TestGame.Run(gameController, gameController.MoveCard(chairmanController, underboss, chairman.OutOfGame));
            }

            // Winnability is read right after the moves. The flip is checked only after the next
            // phase has been entered.
            Assert.Equal(winnable, gameController.IsGameWinnable());
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            Assert.Equal(flips, chairman.CharacterCard.IsFlipped);
        }

        [Fact]
        public void OmnitronIsBeatenOnlyWhenNoDeviceIsLeftInPlay()
        {
            GameController gameController = Started("Omnitron");
            List<GameOverAction> endings = Endings(gameController);
            TurnTaker omnitron = gameController.Game.FindTurnTaker("Omnitron");
            TurnTakerController omnitronController = gameController.FindTurnTakerController("Omnitron");
            Card drone = omnitron.FindCard("S83AssaultDrone");
            Card plating = omnitron.FindCard("AdaptivePlatingSubroutine");
            // Two of his cards are put into play before his character card is destroyed.
            TestGame.Run(gameController, gameController.PlayCard(omnitronController, drone, true));
            TestGame.Run(gameController, gameController.PlayCard(omnitronController, plating, true));

            Destroy(gameController, omnitron.CharacterCard);
            // His destroyed character card goes out of the game rather than to the trash, and the
            // game goes on.
            Assert.Equal(omnitron.OutOfGame, omnitron.CharacterCard.Location);
            Assert.False(gameController.IsGameOver);
            Destroy(gameController, plating);
            // Destroying the plating does not end the game; only destroying the drone, the last
            // card, does.
            Assert.False(gameController.IsGameOver);

            Destroy(gameController, drone);
            Assert.True(gameController.IsGameOver);
            // The ending is an alternate victory, not a villain-destroyed one.
            Assert.Equal(new[] { EndingResult.AlternateVictory }, Results(endings));
        }

        [Fact]
        public void TheDreamerIsWokenByTwiceHProjectionsUnderHerAndLostIfDestroyed()
        {
            // The heroes lose if they destroy The Dreamer.
            GameController gameController = Started("TheDreamer");
            List<GameOverAction> endings = Endings(gameController);
            // Legacy's 40-damage hit destroys her, and Results must show a single alternate
            // defeat.
            TestGame.Run(gameController, gameController.DealDamage(Hero(gameController, "Legacy"), gameController.Game.FindTurnTaker("TheDreamer").CharacterCard, 40, DamageType.Melee));
            Assert.Equal(new[] { EndingResult.AlternateDefeat }, Results(endings));

            // In the Final Wasteland the game ends as soon as it cannot be won any more.
            gameController = Started("TheDreamer", environment: "TheFinalWasteland");
            endings = Endings(gameController);
            TurnTaker dreamer = gameController.Game.FindTurnTaker("TheDreamer");
            TurnTakerController dreamerController = gameController.FindTurnTakerController("TheDreamer");
            // Unforgiving Wasteland is put into play from the environment's deck, so its rule
            // holds for the rest of this game.
            TestGame.Run(gameController, gameController.PlayCard(gameController.FindEnvironmentTurnTakerController(), gameController.Game.FindTurnTaker("TheFinalWasteland").FindCard("UnforgivingWasteland"), true));

            // With no projection in play she flips at the start of her turn.
            foreach (Card projection in dreamer.PlayArea.Cards.Where(c => c.IsProjection).ToList())
            {
                // ToList copies the projections first, so the loop does not enumerate the play
                // area while destroying changes it.
                Destroy(gameController, projection);
            }
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            // With every projection gone, she is flipped once the next phase has been entered.
            Assert.True(dreamer.CharacterCard.IsFlipped);

            // Flipped, she takes each destroyed projection under her; 2H of them wake her at the
            // start of her next turn.
            List<Card> projections = dreamer.GetAllCards().Where(c => c.IsProjection && !c.IsInPlay).Take(6).ToList();
            // Each of the six is played and then destroyed, so 2H = 6 end up under her card.
            foreach (Card projection in projections)
            {
                TestGame.Run(gameController, gameController.PlayCard(dreamerController, projection, true));
                Destroy(gameController, projection);
            }
            Assert.Equal(6, dreamer.CharacterCard.UnderLocation.NumberOfCards);
            // Six under her leaves the game winnable, so the Final Wasteland's rule has not ended
            // it.
            Assert.True(gameController.IsGameWinnable());
            Assert.False(gameController.IsGameOver);

            // Phases advance until the game ends or her next Start phase comes, whichever is
            // first, so the loop cannot run past the ending.
            do
            {
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            }
            while (!gameController.IsGameOver && !(gameController.Game.ActiveTurnTaker == dreamer && gameController.Game.ActiveTurnPhase.Phase == Phase.Start));
            // Round 2 shows the win came at the start of her next turn, not before.
            Assert.Equal(2, gameController.Game.Round);
            Assert.Equal(new[] { EndingResult.AlternateVictory }, Results(endings));
        }

        [Fact]
        public void GloomWeaverLosesToThreeRelicsInHerTrashAndFlipsOnThreeInPlay()
        {
            GameController gameController = Started("GloomWeaver");
            List<GameOverAction> endings = Endings(gameController);
            TurnTaker gloomWeaver = gameController.Game.FindTurnTaker("GloomWeaver");
            // Every relic she has, wherever it lies, is moved to her trash; ToList copies them
            // before the moves.
            foreach (Card relic in gloomWeaver.GetAllCards().Where(c => c.IsRelic).ToList())
            {
                TestGame.Run(gameController, gameController.MoveCard(gameController.FindTurnTakerController("GloomWeaver"), relic, gloomWeaver.Trash));
            }
            // Moving them does not end the game at once. The alternate victory comes only when the
            // next phase is entered.
            Assert.False(gameController.IsGameOver);
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            Assert.Equal(new[] { EndingResult.AlternateVictory }, Results(endings));

            // A new game in which the relics are played into play instead and she is hurt before
            // the phase changes.
            gameController = Started("GloomWeaver");
            gloomWeaver = gameController.Game.FindTurnTaker("GloomWeaver");
            foreach (Card relic in gloomWeaver.GetAllCards().Where(c => c.IsRelic).ToList())
            {
                TestGame.Run(gameController, gameController.PlayCard(gameController.FindTurnTakerController("GloomWeaver"), relic, true));
            }
            TestGame.Run(gameController, gameController.DealDamage(Hero(gameController, "Legacy"), gloomWeaver.CharacterCard, 35, DamageType.Melee));
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            Assert.True(gloomWeaver.CharacterCard.IsFlipped);
            // The expected total is 5 + 3 * 10 = 35 hit points, a base of 5 and 10 for each of the
            // three relics in play. It is checked as a fixed value, not as what remained after the
            // 35 damage.
            Assert.Equal(5 + 3 * 10, gloomWeaver.CharacterCard.HitPoints);
            Assert.False(gameController.IsGameOver);
        }

        [Fact]
        public void SkinWalkerFlipsInsteadOfFallingAndOnlyHerBackSideEndsTheGameInFull()
        {
            GameController gameController = Started("GloomWeaver", promo: "GloomWeaverSkinWalkerCharacter");
            List<GameOverAction> endings = Endings(gameController);
            Card skinWalker = gameController.Game.FindTurnTaker("GloomWeaver").CharacterCard;
            Card legacy = Hero(gameController, "Legacy");

            // 40 damage flips her rather than defeating her, and her back side starts at 100 of
            // 100 hit points.
            TestGame.Run(gameController, gameController.DealDamage(legacy, skinWalker, 40, DamageType.Melee));
            Assert.True(skinWalker.IsFlipped);
            Assert.Equal(100, skinWalker.MaximumHitPoints);
            Assert.Equal(100, skinWalker.HitPoints);
            Assert.False(gameController.IsGameOver);
            // 100 more defeats the back side and gives the villain-destroyed victory.
            TestGame.Run(gameController, gameController.DealDamage(legacy, skinWalker, 100, DamageType.Melee));
            Assert.Equal(new[] { EndingResult.VillainDestroyedVictory }, Results(endings));

            // Her front side is beaten only by leaving the game, and that is a premature victory.
            gameController = Started("GloomWeaver", promo: "GloomWeaverSkinWalkerCharacter");
            endings = Endings(gameController);
            TurnTaker gloomWeaver = gameController.Game.FindTurnTaker("GloomWeaver");
            // Moving her character card out of the game is what reaches the premature-victory
            // ending.
            TestGame.Run(gameController, gameController.MoveCard(gameController.FindTurnTakerController("GloomWeaver"), gloomWeaver.CharacterCard, gloomWeaver.OutOfGame));
            Assert.Equal(new[] { EndingResult.PrematureVictory }, Results(endings));
        }

        [Fact]
        public void SpitesDrugsStayInPlayAndFlippedHeCancelsVillainPlays()
        {
            GameController gameController = Started("Spite");
            TurnTaker spite = gameController.Game.FindTurnTaker("Spite");
            TurnTakerController spiteController = gameController.FindTurnTakerController("Spite");
            List<Card> drugs = spite.GetAllCards().Where(c => c.IsDrug).ToList();
            // Four drugs are played; the fifth, drugs[4], is kept for the trash case below.
            foreach (Card drug in drugs.Take(4))
            {
                TestGame.Run(gameController, gameController.PlayCard(spiteController, drug, true));
            }

            // A drug cannot be destroyed, and one bound for the trash is played instead.
            Destroy(gameController, drugs[0]);
            // No destroy-card entry is logged in the journal for the attempt.
            Assert.Empty(gameController.Game.Journal.DestroyCardEntries());
            // Moving the fifth drug to the trash puts it into play instead. Assert.All then holds
            // every drug in play, the four played and this one.
            TestGame.Run(gameController, gameController.MoveCard(spiteController, drugs[4], spite.Trash));
            Assert.All(drugs, d => Assert.True(d.IsInPlayAndNotUnderCard));

            // Five drugs in play flip him at the start of his turn; the flip destroys his other
            // cards but the indestructible Safe House.
            Card victim = spite.PlayArea.Cards.Single(c => c.IsVictim);
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            Assert.True(spite.CharacterCard.IsFlipped);
            Assert.True(spite.FindCard("SafeHouse").IsInPlay);
            Assert.Equal(spite.Trash, victim.Location);

            // Flipped, a villain play is cancelled and each hero target but the lowest is dealt
            // 1 projectile damage, +1 from PL531 Compound Upsilon.
            Card legacy = Hero(gameController, "Legacy");
            // Legacy deals 5 to himself, so he is the lowest hero target and the one spared.
            TestGame.Run(gameController, gameController.DealDamage(legacy, legacy, 5, DamageType.Melee));
            // The top card is read before the play. Finding it still in the deck shows the play
            // was cancelled rather than the card moved.
            Card top = spite.Deck.TopCard;
            TestGame.Run(gameController, gameController.PlayTopCard(spiteController));
            Assert.Equal(spite.Deck, top.Location);
            // Legacy's 25 reflects only his own 5 damage. Bunker and Haka each took 1 + 1 = 2.
            Assert.Equal(25, legacy.HitPoints);
            Assert.Equal(28, Hero(gameController, "Bunker").HitPoints);
            Assert.Equal(28, Hero(gameController, "Haka").HitPoints);
        }

        /// <summary>
        /// Each row gives the advanced flag and whether Huginn is still in play after the destroy
        /// attempt.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public void TheMatriarchKeepsHerCohortsOnlyOnAdvancedBeforeSheFlips(bool advanced, bool cohortSurvives)
        {
            GameController gameController = Started("TheMatriarch", advanced);
            TurnTaker matriarch = gameController.Game.FindTurnTaker("TheMatriarch");
            Card huginn = matriarch.FindCard("Huginn");
            Card muninn = matriarch.FindCard("Muninn");
            TestGame.Run(gameController, gameController.PlayCard(gameController.FindTurnTakerController("TheMatriarch"), huginn, true));
            TestGame.Run(gameController, gameController.PlayCard(gameController.FindTurnTakerController("TheMatriarch"), muninn, true));

            Destroy(gameController, huginn);
            Assert.Equal(cohortSurvives, huginn.IsInPlay);

            // FlipCard is called directly. Once she is flipped, Muninn goes to the trash in both
            // rows, advanced or not.
            TestGame.Run(gameController, gameController.FlipCard(gameController.FindCardController(matriarch.CharacterCard)));
            Destroy(gameController, muninn);
            Assert.Equal(matriarch.Trash, muninn.Location);
        }

        [Fact]
        public void TheGraveBeckonsDestroysOneNonVillainTargetWithThreeOrLessHP()
        {
            GameController gameController = Started("TheEnnead");
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            Card legacy = Hero(gameController, "Legacy");
            Card bunker = Hero(gameController, "Bunker");
            // Damage with no source leaves Legacy at 2 hit points and Bunker at 3, both within the
            // limit of three or less.
            TestGame.Run(gameController, gameController.DealDamage(null, legacy, legacy.HitPoints.Value - 2, DamageType.Melee));
            TestGame.Run(gameController, gameController.DealDamage(null, bunker, bunker.HitPoints.Value - 3, DamageType.Melee));

            TestGame.Run(gameController, gameController.PlayCard(gameController.FindTurnTakerController("TheEnnead"), gameController.Game.FindTurnTaker("TheEnnead").FindCard("TheGraveBeckons"), true));

            // Exactly one of the two ends flipped.
            Assert.Single(new[] { legacy, bunker }, c => c.IsFlipped);
        }

        [Fact]
        public void FlyingAssaultHitsOnlyTheHeroTargetWithTheHighestHP()
        {
            GameController gameController = Started("IronLegacy");
            Card[] heroes = { Hero(gameController, "Legacy"), Hero(gameController, "Bunker"), Hero(gameController, "Haka") };
            // Haka deals 1 to Legacy and 3 to Bunker and takes none himself. The test expects him
            // to be the hero target with the highest HP.
            TestGame.Run(gameController, gameController.DealDamage(heroes[2], heroes[0], 1, DamageType.Melee));
            TestGame.Run(gameController, gameController.DealDamage(heroes[2], heroes[1], 3, DamageType.Melee));
            // Each hero's HP is saved before the play, so each can be compared with his own
            // earlier value.
            int?[] before = heroes.Select(c => c.HitPoints).ToArray();
            // First searches all her cards, so the card is found wherever setup left it.
            Card flyingAssault = gameController.Game.FindTurnTaker("IronLegacy").GetAllCards().First(c => c.Identifier == "FlyingAssault");

            TestGame.Run(gameController, gameController.PlayCard(gameController.FindTurnTakerController("IronLegacy"), flyingAssault, true));

            // The indexed Where compares each hero with his own saved HP, and only Haka may have
            // lost any.
            Assert.Equal(new[] { heroes[2] }, heroes.Where((c, i) => c.HitPoints < before[i]));
        }

        [Fact]
        public void MissInformationHitsOnlyTheHighestHpHeroWhenHerEndOfTurnDestroysACard()
        {
            GameController gameController = Started("MissInformation");
            TurnTakerController missInformation = gameController.FindTurnTakerController("MissInformation");
            // ToList copies the diversions before they are destroyed.
            foreach (Card diversion in missInformation.TurnTaker.PlayArea.Cards.Where(c => c.IsDiversion).ToList())
            {
                Destroy(gameController, diversion);
            }
            TestGame.Run(gameController, gameController.PlayCard(missInformation, missInformation.TurnTaker.FindCard("CatStuckInATree"), true));
            TestGame.Run(gameController, gameController.PlayCard(gameController.FindTurnTakerController("Haka"), gameController.Game.FindTurnTaker("Haka").FindCard("Dominion"), true));
            // Legacy and Bunker are set to 20, and Haka, untouched, is the target the test
            // expects.
            TestGame.Run(gameController, gameController.SetHP(Hero(gameController, "Legacy"), 20));
            TestGame.Run(gameController, gameController.SetHP(Hero(gameController, "Bunker"), 20));
            List<DealDamageAction> sonic = new List<DealDamageAction>();
            // Only sonic damage that was actually dealt is recorded. The hook is added after the
            // setup plays, so their damage is left out.
            gameController.OnDidPerformAction += a =>
            {
                DealDamageAction dd = a as DealDamageAction;
                if (dd != null && dd.DamageType == DamageType.Sonic && dd.DidDealDamage)
                {
                    sonic.Add(dd);
                }
                return TestGame.Nothing();
            };

            // The loop stops at the first end phase it reaches.
            do
            {
                TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            }
            while (!gameController.ActiveTurnPhase.IsEnd);

            // There must be exactly one sonic hit, dealt by her character card to Haka.
            DealDamageAction hit = Assert.Single(sonic);
            Assert.Equal(missInformation.CharacterCard, hit.DamageSource);
            Assert.Equal(Hero(gameController, "Haka"), hit.Target);
        }

        [Fact]
        public void SuperhumanRedirectionSendsTheFirstHitOfFiveOrMoreInATurnToTheHeroTargetWithTheHighestHP()
        {
            GameController gameController = Started("IronLegacy");
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            TurnTakerController ironLegacy = gameController.FindTurnTakerController("IronLegacy");
            Card legacy = Hero(gameController, "Legacy");
            Card haka = Hero(gameController, "Haka");
            // Haka deals 1 each to Legacy and Bunker and stays unhurt himself, the highest-HP hero
            // target the test expects.
            TestGame.Run(gameController, gameController.DealDamage(haka, legacy, 1, DamageType.Melee));
            TestGame.Run(gameController, gameController.DealDamage(haka, Hero(gameController, "Bunker"), 1, DamageType.Melee));
            TestGame.Run(gameController, gameController.PlayCard(ironLegacy, ironLegacy.TurnTaker.GetAllCards().First(c => c.Identifier == "SuperhumanRedirection"), true));
            // HP is saved before the hits so the redirect can be seen as a change, or no change,
            // in each.
            int? villainHP = ironLegacy.CharacterCard.HitPoints;
            int? hakaHP = haka.HitPoints;

            // The first 5-damage hit on Iron Legacy this turn is redirected: his HP is unchanged
            // and Haka's drops.
            TestGame.Run(gameController, gameController.DealDamage(legacy, ironLegacy.CharacterCard, 5, DamageType.Melee));
            Assert.Equal(villainHP, ironLegacy.CharacterCard.HitPoints);
            Assert.True(haka.HitPoints < hakaHP);

            // A second 5 in the same turn is not redirected and lands on him.
            TestGame.Run(gameController, gameController.DealDamage(legacy, ironLegacy.CharacterCard, 5, DamageType.Melee));
            Assert.True(ironLegacy.CharacterCard.HitPoints < villainHP);
        }

        /// <summary>
        /// Builds the game and runs StartGame, so setup is done when it returns.
        /// </summary>
        private static GameController Started(string villain, bool advanced = false, string promo = null, string environment = "Megalopolis", int seed = 1)
        {
            // A promo, when given, is keyed by the villain's identifier; with none, promos is null
            // rather than empty.
            Dictionary<string, string> promos = promo == null ? null : new Dictionary<string, string> { { villain, promo } };
            GameController gameController = TestGame.Create(new[] { villain, "Legacy", "Bunker", "Haka", environment }, seed, advanced, promos);
            TestGame.Run(gameController, gameController.StartGame());
            return gameController;
        }

        /// <summary>
        /// The handler sees only actions performed after it is added, so this must be called before
        /// the action under test. The list fills as the game runs, so later reads see later
        /// endings.
        /// </summary>
        private static List<GameOverAction> Endings(GameController gameController)
        {
            List<GameOverAction> endings = new List<GameOverAction>();
            gameController.OnDidPerformAction += a =>
            {
                if (a is GameOverAction)
                {
                    endings.Add((GameOverAction)a);
                }
                return TestGame.Nothing();
            };
            return endings;
        }

        /// <summary>
        /// The endings that took place; a cancelled game over is left out.
        /// </summary>
        private static EndingResult[] Results(List<GameOverAction> endings)
        {
            return endings.Where(e => e.IsSuccessful).Select(e => e.EndingResult).ToArray();
        }

        /// <summary>
        /// Gives a hero's character card, used below as both damage source and target.
        /// </summary>
        private static Card Hero(GameController gameController, string identifier)
        {
            return gameController.Game.FindTurnTaker(identifier).CharacterCard;
        }

        /// <summary>
        /// Makes a destroy attempt through the card's controller. Whether the card leaves play is
        /// up to the game's rules, which several tests check.
        /// </summary>
        private static void Destroy(GameController gameController, Card card)
        {
            TestGame.Run(gameController, gameController.DestroyCard(gameController.FindCardController(card)));
        }

        /// <summary>
        /// "key:n,..." where a key is a keyword or an identifier: the cards hold n of each, and no
        /// others.
        /// </summary>
        private static void AssertCounts(string expected, List<Card> cards)
        {
            int total = 0;
            // Empty parts are skipped, so an empty string expects no cards: total stays 0 and the
            // list must be empty.
            foreach (string part in expected.Split(',').Where(p => p.Length > 0))
            {
                string key = part.Split(':')[0];
                int count = int.Parse(part.Split(':')[1]);
                // A key matches a card's identifier or a keyword of its definition. On failure,
                // the message lists the identifiers found.
                Assert.True(count == cards.Count(c => c.Identifier == key || c.Definition.Keywords.Contains(key)), part + " in " + string.Join(",", cards.Select(c => c.Identifier)));
                total += count;
            }
            // The counts must add up to the list's size. For "SafeHouse:1,victim:1", total is 2,
            // so exactly two cards may be present.
            Assert.Equal(total, cards.Count);
        }
    }
}
