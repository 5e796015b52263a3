/*
 * Plays whole seeded games over every available hero, villain and environment. The theories each
 * play one game per deck to its GameOverAction. The facts share one lazily built sample of 240
 * games (120 lineups, each played twice), which records cards played, cards that sourced any
 * action, powers used and ending results. AssertDecksReached then lists every card in the given
 * decks that the sample never reached, apart from the listed exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// Every deck in seeded games played from new Game(...) to their GameOverAction through the
    /// client's calls, and what those games reach of each deck: its cards played, its powers used,
    /// its cards' effects (actions with the card as their source).
    /// </summary>
    public class DeckGameTests
    {
        private static readonly string[] Heroes = DeckDefinition.AvailableHeroes;
        private static readonly string[] Villains = DeckDefinition.AvailableVillains;
        private static readonly string[] Environments = DeckDefinition.AvailableEnvironments;

        /// <summary>
        /// xUnit theory data: one argument array for each deck identifier.
        /// </summary>
        public static IEnumerable<object[]> HeroIds() { return Heroes.Select(id => new object[] { id }); }
        public static IEnumerable<object[]> VillainIds() { return Villains.Select(id => new object[] { id }); }
        public static IEnumerable<object[]> EnvironmentIds() { return Environments.Select(id => new object[] { id }); }

        [Theory]
        [MemberData(nameof(HeroIds))]
        public void AGameWithEachHeroEnds(string hero)
        {
            int i = Array.IndexOf(Heroes, hero);
            // Trace for i = 0: Villains[0], Heroes[0], Heroes[5], Heroes[11], Environments[0],
            // seed 1; the other heroes are offset by 5 and 11 and wrap around the list.
            AssertGameEnds(new[] { Villains[i % Villains.Length], hero, Heroes[(i + 5) % Heroes.Length], Heroes[(i + 11) % Heroes.Length], Environments[i % Environments.Length] }, i + 1);
        }

        [Theory]
        [MemberData(nameof(VillainIds))]
        public void AGameAgainstEachVillainEnds(string villain)
        {
            int i = Array.IndexOf(Villains, villain);
            // The hero partners are Heroes[i] plus offsets 6 and 12, and the environment is offset
            // by 3, so each villain meets a different lineup.
            AssertGameEnds(new[] { villain, Heroes[i], Heroes[(i + 6) % Heroes.Length], Heroes[(i + 12) % Heroes.Length], Environments[(i + 3) % Environments.Length] }, i + 1);
        }

        [Theory]
        [MemberData(nameof(EnvironmentIds))]
        public void AGameInEachEnvironmentEnds(string environment)
        {
            int i = Array.IndexOf(Environments, environment);
            // Two heroes only here; for i = 0 the lineup is Villains[4 % length], Heroes[0],
            // Heroes[6], the environment, with seed 1.
            AssertGameEnds(new[] { Villains[(i + 4) % Villains.Length], Heroes[i], Heroes[i + 6], environment }, i + 1);
        }

        [Fact]
        public void HeroDecksAreReachedInPlay()
        {
            AssertDecksReached(Heroes);
        }

        [Fact]
        public void VillainDecksAreReachedInPlayWithVictoryAndDefeat()
        {
            AssertDecksReached(Villains);
            // The sample must end in at least one win, either by destroying the villain or by an
            // alternate victory, and at least one defeat.
            Assert.Contains(Sample.Value.Results, r => r == EndingResult.VillainDestroyedVictory || r == EndingResult.AlternateVictory);
            Assert.Contains(Sample.Value.Results, r => r == EndingResult.HeroesDestroyedDefeat);
        }

        [Fact]
        public void EnvironmentDecksAreReachedInPlay()
        {
            AssertDecksReached(Environments);
        }

        private static void AssertGameEnds(string[] identifiers, int seed)
        {
            GameController gameController = TestGame.Create(identifiers, seed);
            GameOverAction gameOver = TestGame.PlayToEnd(gameController);

            Assert.NotNull(gameOver);
            Assert.True(gameController.IsGameOver);
            // A defeat must mean every hero turn taker is incapacitated or out of the game.
            if (gameOver.EndingResult == EndingResult.HeroesDestroyedDefeat)
            {
                Assert.All(gameController.Game.TurnTakers.Where(tt => tt.IsHero), tt => Assert.True(tt.ToHero().IsIncapacitatedOrOutOfGame));
            }
        }

        /// <summary>
        /// Cards whose effects the sampled games do not reach, each for a reason in its controller;
        /// the rule tests reach those that do something (BaronBladeGameTests, EnvironmentRuleTests).
        /// </summary>
        private static readonly Dictionary<string, string> Unreached = new Dictionary<string, string>
        {
            { "TheDreamer/ViolentNightmares", "its controller has no Play and no triggers" },
            { "GloomWeaver/StrengthOfTheGrave", "its controller adds no triggers" },
            { "BaronBlade/ElementalRedistributor", "it needs fire or lightning damage dealt to Baron Blade while it is in play" },
            { "SilverGulch1883/PricklyCactus", "it needs melee damage dealt to an environment target while it is in play" },
            { "TombOfAnubis/IdolOfAnput", "it comes to a hero, with its power, only when a trial is destroyed while it is in play" },
            { "TombOfAnubis/RodOfAnubis", "as the Idol of Anput, its power comes to a hero only after a trial is destroyed" },
            { "TombOfAnubis/Akana", "it acts only when a villain target is destroyed while it is in play" },
            { "IronLegacy/SuperhumanRedirection", "it acts only when Iron Legacy would be dealt 5 or more damage at once while it is in play" },
            { "TheEnnead/TheEnneadInstructions", "it acts only once a god in play has been destroyed" },
        };

        private static void AssertDecksReached(IEnumerable<string> deckIdentifiers)
        {
            Reach reach = Sample.Value;
            List<string> missing = new List<string>();
            foreach (string id in deckIdentifiers)
            {
                DeckDefinition deck = DeckDefinitionCache.GetDeckDefinition(id);
                foreach (CardDefinition card in deck.CardDefinitions)
                {
                    string key = id + "/" + card.Identifier;
                    // The play check skips character cards and a deck's initial cards, and keys
                    // cards as deck identifier, slash, card identifier.
                    if (!card.IsCharacter && !deck.InitialCardIdentifiers.Contains(card.Identifier) && !reach.Played.Contains(key))
                    {
                        missing.Add(key + " never played");
                    }
                    if (!reach.Sourced.Contains(key) && !Unreached.ContainsKey(key))
                    {
                        missing.Add(key + " never did anything");
                    }
                    // Power keys use the card identifier, a hash and the power index, with no deck
                    // prefix, matching how the sample records UsePowerAction; cards listed in
                    // Unreached skip this check.
                    for (int i = 0; i < card.Powers.Count() && !Unreached.ContainsKey(key); i++)
                    {
                        if (!reach.Powers.Contains(card.Identifier + "#" + i))
                        {
                            missing.Add(key + " power " + i + " never used");
                        }
                    }
                }
            }
            // Gaps are collected first, so a single failure lists every unreached card at once.
            Assert.Empty(missing);
        }

        /// <summary>
        /// Sets filled by the sample: Played and Sourced hold deck/card keys, Powers holds
        /// card#index keys, and Results holds one ending per game.
        /// </summary>
        private class Reach
        {
            public HashSet<string> Played = new HashSet<string>();
            public HashSet<string> Sourced = new HashSet<string>();
            public HashSet<string> Powers = new HashSet<string>();
            public List<EndingResult> Results = new List<EndingResult>();
        }

        /// <summary>
        /// A fixed sample of games over all decks, each played twice: once with first choices and
        /// once with choices taken in turn through the options, so that later options are reached.
        /// </summary>
        private static readonly Lazy<Reach> Sample = new Lazy<Reach>(() =>
        {
            Reach reach = new Reach();
            // A fixed seed makes the hero draws below the same on every run.
            Random random = new Random(7);
            for (int g = 0; g < 120; g++)
            {
                List<string> ids = new List<string> { Villains[g % Villains.Length] };
                // Heroes are shuffled by random keys, and 3, 4 or 5 of them are taken in turn as g
                // cycles; g = 4, for example, takes 4 heroes.
                ids.AddRange(Heroes.OrderBy(h => random.Next()).Take(3 + g % 3));
                ids.Add(Environments[g % Environments.Length]);
                foreach (bool rotate in new[] { false, true })
                {
                    // Declared before the lambda so inTurn captures the variable and sees the
                    // controller assigned on the next line.
                    GameController gameController = null;
                    int turn = 0;
                    // Card play and put-into-play selections take the first playable card; any
                    // other decision takes turn modulo its choice count, with turn going up once
                    // per such decision. For example, at turn 5 with 3 choices the index is 2.
                    // Math.Max keeps the divisor at 1 or more when there are no choices.
                    Func<IDecision, int> inTurn = d => d is SelectCardDecision && (d.SelectionType == SelectionType.PlayCard || d.SelectionType == SelectionType.PutIntoPlay)
                        ? TestGame.FirstPlayableChoice(gameController, d)
                        : turn++ % Math.Max(1, NumberOfChoices(d));
                    // Passing null as choose leaves the first pass on TestGame's default choices.
                    gameController = TestGame.Create(ids, g + 1, choose: rotate ? inTurn : null);
                    gameController.OnDidPerformAction += a =>
                    {
                        if (a.CardSource != null && a.CardSource.Card != null)
                        {
                            // Any action with a source card counts as that card doing something.
                            reach.Sourced.Add(a.CardSource.Card.Owner.Identifier + "/" + a.CardSource.Card.Identifier);
                        }
                        UsePowerAction usePower = a as UsePowerAction;
                        if (usePower != null)
                        {
                            reach.Powers.Add(usePower.Power.CardController.Card.Identifier + "#" + usePower.Power.Index);
                        }
                        return TestGame.Nothing();
                    };
                    GameOverAction gameOver = TestGame.PlayToEnd(gameController);
                    Assert.NotNull(gameOver);
                    reach.Results.Add(gameOver.EndingResult);
                    // Plays are read from the journal once the game is over, so every play in the
                    // game is included.
                    foreach (PlayCardJournalEntry entry in gameController.Game.Journal.PlayCardEntries())
                    {
                        reach.Played.Add(entry.CardPlayed.Owner.Identifier + "/" + entry.CardPlayed.Identifier);
                    }
                }
            }
            return reach;
        });

        private static int NumberOfChoices(IDecision decision)
        {
            // Looks for a Choices property, then a Choices field; when neither is found, the
            // decision counts as one choice.
            object choices = decision.GetType().GetProperty("Choices") != null ? decision.GetType().GetProperty("Choices").GetValue(decision) : (decision.GetType().GetField("Choices") != null ? decision.GetType().GetField("Choices").GetValue(decision) : null);
            return choices == null ? 1 : ((System.Collections.IEnumerable)choices).Cast<object>().Count();
        }
    }
}
