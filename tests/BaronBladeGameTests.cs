/*
 * Plays Baron Blade against three heroes in Megalopolis and checks the rules through the engine's
 * GameController, using TestGame to build games and run each coroutine to its end. Each test but
 * the whole game starts from Started, moves cards or plays them with Play, deals damage, and then
 * asserts hit points, card locations, turn phases and journal entries. Most tests walk the turn
 * order with EnterNextTurnPhase, so the phase each assertion expects depends on how many steps
 * came before it. Decisions go to a choose function, TestGame.FirstPlayableChoice, or to
 * SkippingController, which skips the optional ones.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// Baron Blade against Absolute Zero, Bunker and Fanatic in Megalopolis (H = 3): a whole game,
    /// then the rules that game rests on, set up with these decks' cards. Figures: Baron Blade 40
    /// HP (30 flipped), heroes 30, Mobile Defense Platform 10.
    /// </summary>
    public class BaronBladeGameTests
    {
        /// <summary>
        /// Every test uses these decks. The three hero decks among the five make H = 3.
        /// </summary>
        private static readonly string[] Decks = { "BaronBlade", "AbsoluteZero", "Bunker", "Fanatic", "Megalopolis" };

        [Fact]
        public void WholeGameReachesAGameOverThatMatchesTheEndState()
        {
            // The fixed seed makes the draws, and so the outcome asserted below, the same on every
            // run.
            GameController gc = TestGame.Controller(new Game(Decks, randomSeed: 74));

            GameOverAction gameOver = TestGame.PlayToEnd(gc);

            Assert.True(gc.IsGameOver);
            // PlayToEnd must hand back the GameOverAction itself, not just leave IsGameOver set.
            Assert.NotNull(gameOver);
            // With this seed Baron Blade is flipped on the way and the heroes then fall.
            Assert.True(gc.Game.Journal.WasCardFlippedThisGame(Baron(gc)));
            Assert.Equal(EndingResult.HeroesDestroyedDefeat, gameOver.EndingResult);
            Assert.False(gameOver.ResultIsVictory);
            Assert.All(Heroes(gc), h => Assert.True(h.IsIncapacitatedOrOutOfGame));
            // Losing to the heroes' defeat leaves his card in his play area, unlike the
            // villain-destroyed ending, which puts it out of the game.
            Assert.Equal(Baron(gc).Owner.PlayArea, Baron(gc).Location);
        }

        [Fact]
        public void DamageIsIncreasedBeforeItIsReducedAndIrreducibleDamageIsNotReduced()
        {
            GameController gc = Started();
            Play(gc, "Megalopolis", "RooftopCombat");
            Play(gc, "Fanatic", "Undaunted");
            Play(gc, "Bunker", "HeavyPlating");

            // 4 + 1 (Rooftop Combat) = 5, which Undaunted reduces by 2; reduced first, 4 would
            // escape Undaunted and land as 5.
            Damage(gc, Baron(gc), Hero(gc, "Fanatic"), 4);
            // 30 - 3 = 27.
            Assert.Equal(27, Hero(gc, "Fanatic").HitPoints);

            // 3 + 1 - 1 (Heavy Plating) = 3; irreducible, 3 + 1 = 4.
            Damage(gc, Baron(gc), Hero(gc, "Bunker"), 3);
            Assert.Equal(27, Hero(gc, "Bunker").HitPoints);
            // Irreducible damage passes Heavy Plating but is still increased by Rooftop Combat: 27
            // - 4 = 23.
            TestGame.Run(gc, gc.DealDamage(Baron(gc), Hero(gc, "Bunker"), 3, DamageType.Melee, isIrreducible: true));
            Assert.Equal(23, Hero(gc, "Bunker").HitPoints);
        }

        [Fact]
        public void PlatformKeepsBaronBladeImmuneUntilItIsDestroyedAtZeroHitPoints()
        {
            GameController gc = Started();
            Card platform = Platforms(gc).Single(c => c.IsInPlay);
            Card bunker = Hero(gc, "Bunker");

            // Even irreducible damage leaves him at 40, so the platform gives immunity and does
            // not merely reduce damage.
            TestGame.Run(gc, gc.DealDamage(bunker, Baron(gc), 5, DamageType.Melee, isIrreducible: true));
            Assert.Equal(40, Baron(gc).HitPoints);

            // 10 is the platform's full HP, so it drops to exactly 0 and goes to its owner's
            // trash.
            Damage(gc, bunker, platform, 10);
            Assert.Equal(Baron(gc).Owner.Trash, platform.Location);
            Assert.Contains(gc.Game.Journal.DestroyCardEntries(), e => e.Card == platform);

            Damage(gc, bunker, Baron(gc), 5);
            // With the platform gone, the full 5 lands: 40 - 5 = 35.
            Assert.Equal(35, Baron(gc).HitPoints);
        }

        [Fact]
        public void RedirectedDamageTakesTheModifiersOfItsNewTarget()
        {
            GameController gc = Started();
            // The platform is destroyed first so that damage to Baron Blade can land at all.
            TestGame.Run(gc, gc.DestroyCard(gc.FindCardController(Platforms(gc).Single(c => c.IsInPlay))));
            Play(gc, "BaronBlade", "LivingForceField");
            Play(gc, "BaronBlade", "ElementalRedistributor");
            Play(gc, "Bunker", "HeavyPlating");
            Card az = Hero(gc, "AbsoluteZero");
            // 11 - 1 (Heavy Plating) leaves Bunker at 20, the lowest hero target, so he is the one
            // the redirect picks.
            Damage(gc, Baron(gc), Hero(gc, "Bunker"), 11);
            Assert.Equal(20, Hero(gc, "Bunker").HitPoints);

            // Fire aimed at Baron Blade goes to the lowest-HP hero target, Bunker: 3 - 1 (Heavy
            // Plating), not Living Force Field's reduction.
            TestGame.Run(gc, gc.DealDamage(az, Baron(gc), 3, DamageType.Fire));
            Assert.Equal(40, Baron(gc).HitPoints);
            Assert.Equal(18, Hero(gc, "Bunker").HitPoints);
            Assert.Equal(30, az.HitPoints);

            // Cold is not redirected: 3 - 1 (Living Force Field).
            TestGame.Run(gc, gc.DealDamage(az, Baron(gc), 3, DamageType.Cold));
            // 40 - 2 = 38, and Bunker is untouched.
            Assert.Equal(38, Baron(gc).HitPoints);
            Assert.Equal(18, Hero(gc, "Bunker").HitPoints);
        }

        [Fact]
        public void HeroAtZeroHitPointsIsIncapacitatedAndUsesAnIncapacitatedAbilityOnItsTurn()
        {
            // gc is declared before it is assigned so the lambda can capture it and read the
            // controller once Started returns it.
            GameController gc = null;
            // Every incapacitated-ability decision gets index 1, the ability the damage checks at
            // the end rely on. All other decisions get the first playable choice.
            gc = Started(d => d is UseIncapacitatedAbilityDecision ? 1 : TestGame.FirstPlayableChoice(gc, d));
            HeroTurnTaker bunker = (HeroTurnTaker)gc.Game.FindTurnTaker("Bunker");
            Play(gc, "Bunker", "HeavyPlating");

            // 31 - 1 (Heavy Plating) leaves exactly 0 HP.
            Damage(gc, Baron(gc), bunker.CharacterCard, 31);

            Assert.True(bunker.CharacterCard.IsFlipped);
            Assert.False(bunker.CharacterCard.IsTarget);
            // The character card is the only card left in play. Heavy Plating is gone with the
            // rest.
            Assert.Equal(new[] { bunker.CharacterCard }, bunker.PlayArea.Cards);
            // All 14 of Bunker's other cards are out of the game: the 4 in hand and the 10 others
            // that the empty-deck test counts, Heavy Plating among them.
            Assert.Equal(14, bunker.OutOfGame.NumberOfCards);
            Assert.Equal(0, bunker.Hand.NumberOfCards + bunker.Deck.NumberOfCards + bunker.Trash.NumberOfCards);
            // Two heroes are still standing, so the game goes on.
            Assert.False(gc.IsGameOver);

            // This walks the turn order until Bunker is the active turn taker, which leaves him in
            // his Start phase.
            while (gc.Game.ActiveTurnTaker != bunker)
            {
                TestGame.Run(gc, gc.EnterNextTurnPhase());
            }
            // An incapacitated hero has only these three phases: no play, power or draw.
            Assert.Equal(new[] { Phase.Start, Phase.UseIncapacitatedAbility, Phase.End }, bunker.TurnPhases.Select(p => p.Phase));
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            Assert.Equal(Phase.UseIncapacitatedAbility, gc.Game.ActiveTurnPhase.Phase);
            // Running the phase answers the decision with index 1 and moves the game on to End.
            TestGame.RunTurnPhase(gc);
            Assert.Equal(Phase.End, gc.Game.ActiveTurnPhase.Phase);
            Assert.Single(gc.Game.Journal.AllJournalEntries<UseIncapacitatedAbilityJournalEntry>());

            // "Reduce the next damage dealt to one hero by 2", given to the first hero: 3 - 2,
            // then 3.
            Card az = Hero(gc, "AbsoluteZero");
            Damage(gc, Baron(gc), az, 3);
            // 3 - 2 = 1, so 30 - 1 = 29.
            Assert.Equal(29, az.HitPoints);
            Damage(gc, Baron(gc), az, 3);
            // The reduction is spent after one use: 29 - 3 = 26.
            Assert.Equal(26, az.HitPoints);
        }

        [Fact]
        public void DrawingFromAnEmptyDeckShufflesTheTrashIntoTheDeck()
        {
            GameController gc = Started();
            HeroTurnTaker bunker = (HeroTurnTaker)gc.Game.FindTurnTaker("Bunker");
            // This empties the deck. The hand keeps the 4 cards dealt at the start.
            bunker.MoveAllCards(bunker.Deck, bunker.Trash);
            Assert.Equal(4, bunker.Hand.NumberOfCards);
            Assert.Equal(10, bunker.Trash.NumberOfCards);

            // The empty deck forces the 10 trash cards back into it before the draw. One card is
            // drawn, leaving the hand at 5, the deck at 9 and the trash at 0.
            TestGame.Run(gc, gc.DrawCard(bunker));

            Assert.Equal(5, bunker.Hand.NumberOfCards);
            Assert.Equal(9, bunker.Deck.NumberOfCards);
            Assert.Equal(0, bunker.Trash.NumberOfCards);
        }

        [Fact]
        public void StartAndEndOfTurnTriggersFireInTheirOwnPhase()
        {
            GameController gc = Started();
            // Game-over actions are recorded as they are performed, so the test can check there
            // was exactly one.
            List<GameOverAction> gameOvers = WatchForGameOver(gc);
            TurnTaker baron = Baron(gc).Owner;
            Play(gc, "BaronBlade", "PoweredRemoteTurret");

            // End of the villain turn: the turret deals each hero target 2 + 1 (one platform).
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            // The first step only leaves Start, so the turret has not fired yet.
            Assert.All(Heroes(gc), h => Assert.Equal(30, h.CharacterCard.HitPoints));
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            Assert.Equal(Phase.End, gc.Game.ActiveTurnPhase.Phase);
            // The second step reaches End and the turret fires: 30 - 3 = 27.
            Assert.All(Heroes(gc), h => Assert.Equal(27, h.CharacterCard.HitPoints));
            NextStartOf(gc, baron);
            // Passing through his next Start deals no turret damage.
            Assert.All(Heroes(gc), h => Assert.Equal(27, h.CharacterCard.HitPoints));

            // Start of his turn: with 15 cards in his trash Baron Blade wins, at his next start
            // and not in any phase before it.
            foreach (Card card in baron.Deck.Cards.Take(15).ToList())
            {
                baron.MoveCard(card, baron.Trash);
            }
            // This step runs his round-2 End, where the turret fires again and takes each hero to
            // 24, then reaches the round-3 Start, where the trash check ends the game.
            // NextStartOf's checks show the game was not over before that last step.
            NextStartOf(gc, baron);
            Assert.Equal(3, gc.Game.Round);
            Assert.Equal(EndingResult.AlternateDefeat, Assert.Single(gameOvers).EndingResult);
            Assert.All(Heroes(gc), h => Assert.Equal(24, h.CharacterCard.HitPoints));
        }

        [Fact]
        public void BaronBladeFlipsWhenDestroyedAndIsThenDefeatedAtZeroHitPoints()
        {
            GameController gc = Started();
            List<GameOverAction> gameOvers = WatchForGameOver(gc);
            TurnTaker baron = Baron(gc).Owner;
            // This puts a second platform beside the one Started put in play.
            Play(gc, "BaronBlade", "MobileDefensePlatform");
            foreach (Card card in baron.Deck.Cards.Where(c => c.Identifier == "HastenDoom" || c.Identifier == "SlashAndBurn").ToList())
            {
                baron.MoveCard(card, baron.Trash);
            }
            // These cards go to the trash so the shuffle on flipping has a known deck count to
            // check against.
            Assert.Equal(13, baron.Deck.NumberOfCards);

            TestGame.Run(gc, gc.DestroyCard(gc.FindCardController(Baron(gc))));

            // Flipped, not destroyed: HP 30 of 30, his trash shuffled into his deck, every
            // platform out of play.
            Assert.True(Baron(gc).IsFlipped);
            Assert.False(gc.IsGameOver);
            Assert.Equal(30, Baron(gc).MaximumHitPoints);
            Assert.Equal(30, Baron(gc).HitPoints);
            // 17 is the 13 cards of the deck plus the trash shuffled into it. The next assertion
            // finds only platforms in the trash, so the platforms leave play after the shuffle.
            Assert.Equal(17, baron.Deck.NumberOfCards);
            // Platforms are sorted by InstanceIndex, so both sides are compared in the same order.
            Assert.Equal(Platforms(gc), baron.Trash.Cards.OrderBy(c => c.InstanceIndex));
            Assert.Equal(new[] { Baron(gc) }, baron.PlayArea.Cards);

            // No platform: damage lands.
            Damage(gc, Hero(gc, "Bunker"), Baron(gc), 5);
            // 30 - 5 = 25.
            Assert.Equal(25, Baron(gc).HitPoints);

            // Flipped end of turn: H = 3 energy to the hero target with the highest HP.
            Damage(gc, Baron(gc), Hero(gc, "AbsoluteZero"), 1);
            // Damage of 1 each puts Absolute Zero and Bunker at 29, so Fanatic at 30 is the single
            // highest.
            Damage(gc, Baron(gc), Hero(gc, "Bunker"), 1);
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            Assert.Equal(Phase.End, gc.Game.ActiveTurnPhase.Phase);
            // 30 - 3 = 27.
            Assert.Equal(27, Hero(gc, "Fanatic").HitPoints);
            Assert.Equal(29, Hero(gc, "AbsoluteZero").HitPoints);

            // The 15-card loss belongs to the unflipped side only.
            foreach (Card card in baron.Deck.Cards.Take(15).ToList())
            {
                baron.MoveCard(card, baron.Trash);
            }
            NextStartOf(gc, baron);
            Assert.False(gc.IsGameOver);

            // 25 damage takes the flipped side from 25 to exactly 0.
            Damage(gc, Hero(gc, "Bunker"), Baron(gc), 25);
            Assert.True(gc.IsGameOver);
            Assert.Equal(EndingResult.VillainDestroyedVictory, Assert.Single(gameOvers).EndingResult);
            Assert.Equal(baron.OutOfGame, Baron(gc).Location);
        }

        [Fact]
        public void SkippedOptionalDiscardsLeaveTheGameAsItWasAndItGoesOn()
        {
            // The controller is built by hand here, not through Started, so that optional
            // decisions are skipped.
            Game game = new Game(Decks, randomSeed: 1);
            List<IDecision> skipped = new List<IDecision>();
            GameController gc = SkippingController(game, skipped);
            TestGame.Run(gc, gc.StartGame());
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            Card hostage = Play(gc, "Megalopolis", "HostageSituation");
            TurnTaker megalopolis = hostage.Owner;

            // At the start of the environment turn each player may discard a card to destroy it.
            while (gc.Game.ActiveTurnTaker != megalopolis)
            {
                TestGame.Run(gc, gc.EnterNextTurnPhase());
            }

            // Each of the 3 heroes was offered one optional discard, and each was skipped.
            Assert.Equal(3, skipped.Count);
            Assert.All(skipped, d => Assert.Equal(SelectionType.DiscardCard, d.SelectionType));
            Assert.All(Heroes(gc), h => Assert.Equal(4, h.Hand.NumberOfCards));
            Assert.All(Heroes(gc), h => Assert.Equal(0, h.Trash.NumberOfCards));
            // With no card discarded, Hostage Situation stays in play.
            Assert.True(hostage.IsInPlay);

            TestGame.RunTurnPhase(gc);
            Assert.Equal(Phase.PlayCard, gc.Game.ActiveTurnPhase.Phase);
            // These two runs finish the play and end phases, which hands the turn back to Baron
            // Blade in round 2.
            TestGame.RunTurnPhase(gc);
            TestGame.RunTurnPhase(gc);
            Assert.False(gc.IsGameOver);
            Assert.Equal(Baron(gc).Owner, gc.Game.ActiveTurnTaker);
            Assert.Equal(2, gc.Game.Round);
        }

        [Fact]
        public void PrayerOfDesperationEndsTheTurnWhenTrafficPileupStopsDraws()
        {
            GameController gc = Started();
            HeroTurnTakerController fanatic = gc.FindTurnTakerController("Fanatic").ToHero();
            Play(gc, "Megalopolis", "TrafficPileup");
            // Traffic Pileup has to stop Fanatic's draws before the prayer is played.
            Assert.False(fanatic.CanDrawCards);
            while (gc.Game.ActiveTurnTaker != fanatic.TurnTaker || !gc.Game.ActiveTurnPhase.IsPlayCard)
            {
                TestGame.Run(gc, gc.EnterNextTurnPhase());
            }
            Card prayer = fanatic.TurnTaker.GetCardByIdentifier("PrayerOfDesperation");
            // Prayer of Desperation is moved into her hand so it can be played from there during
            // her play phase.
            fanatic.HeroTurnTaker.PutInHand(prayer);
            int hand = fanatic.HeroTurnTaker.Hand.NumberOfCards;

            TestGame.Run(gc, gc.PlayCard(fanatic, prayer));

            Assert.Equal(fanatic.TurnTaker.Trash, prayer.Location);
            // Only the prayer itself left her hand, because no card was drawn.
            Assert.Equal(hand - 1, fanatic.HeroTurnTaker.Hand.NumberOfCards);
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            Assert.Equal(fanatic.TurnTaker, gc.Game.ActiveTurnTaker);
            // The very next phase entered is Fanatic's End, so her turn ends early.
            Assert.Equal(Phase.End, gc.Game.ActiveTurnPhase.Phase);
        }

        /// <summary>
        /// A started game at the start of Baron Blade's first turn, one platform in play.
        /// </summary>
        private static GameController Started(System.Func<IDecision, int> choose = null)
        {
            GameController gc = TestGame.Create(Decks, 1, choose: choose);
            TestGame.Run(gc, gc.StartGame());
            // Starting the game and taking one phase step leaves it at Baron Blade's first Start.
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            return gc;
        }

        /// <summary>
        /// Like TestGame.Controller, but optional decisions are skipped (and recorded).
        /// </summary>
        private static GameController SkippingController(Game game, List<IDecision> skipped)
        {
            // The debug log is silenced.
            Log.DebugDelegate = message => { };
            GameController gc = new GameController(game);
            // Each coroutine is handed back as it is, not scheduled, so TestGame.Run can drive it.
            gc.StartCoroutine = e => e;
            // Decisions that are already completed are left alone. Open optional ones are skipped
            // and recorded, and open required ones get the first playable choice.
            gc.OnMakeDecisions += d =>
            {
                if (!d.Completed && d.IsOptional)
                {
                    skipped.Add(d);
                    d.Skip();
                }
                else if (!d.Completed)
                {
                    d.ChooseIndex(TestGame.FirstPlayableChoice(gc, d));
                }
                return TestGame.Nothing();
            };
            return gc;
        }

        /// <summary>
        /// Enters phase after phase up to the next start of the turn taker's turn, checking that
        /// the game is not over before it.
        /// </summary>
        private static void NextStartOf(GameController gc, TurnTaker turnTaker)
        {
            do
            {
                // The check runs before every step, even the first. A game that ends on the final
                // step passes, but one that ends earlier fails.
                Assert.False(gc.IsGameOver);
                TestGame.Run(gc, gc.EnterNextTurnPhase());
            }
            while (gc.Game.ActiveTurnTaker != turnTaker || !gc.Game.ActiveTurnPhase.IsStart);
        }

        private static List<GameOverAction> WatchForGameOver(GameController gc)
        {
            List<GameOverAction> gameOvers = new List<GameOverAction>();
            gc.OnDidPerformAction += a =>
            {
                if (a is GameOverAction)
                {
                    gameOvers.Add((GameOverAction)a);
                }
                return TestGame.Nothing();
            };
            return gameOvers;
        }

        private static void Damage(GameController gc, Card source, Card target, int amount)
        {
            // Melee damage with no irreducible flag goes through every reduction in play.
            TestGame.Run(gc, gc.DealDamage(source, target, amount, DamageType.Melee));
        }

        private static Card Baron(GameController gc)
        {
            return gc.Game.FindTurnTaker("BaronBlade").CharacterCard;
        }

        private static Card Hero(GameController gc, string identifier)
        {
            return gc.Game.FindTurnTaker(identifier).CharacterCard;
        }

        private static IEnumerable<HeroTurnTaker> Heroes(GameController gc)
        {
            return gc.Game.TurnTakers.OfType<HeroTurnTaker>();
        }

        private static IEnumerable<Card> Platforms(GameController gc)
        {
            // Copies are sorted by InstanceIndex so that lists of platforms compare in a fixed
            // order.
            return gc.Game.FindTurnTaker("BaronBlade").GetAllCards().Where(c => c.Identifier == "MobileDefensePlatform").OrderBy(c => c.InstanceIndex);
        }

        private static Card Play(GameController gc, string deck, string identifier)
        {
            // The first copy not already in play is chosen, so calling this again picks another
            // copy.
            Card card = gc.Game.FindTurnTaker(deck).GetAllCards().First(c => c.Identifier == identifier && !c.IsInPlay);
            TestGame.Run(gc, gc.PlayCard(gc.FindTurnTakerController(deck), card, true));
            return card;
        }
    }
}
