/*
 * Checks the rules environment decks add by driving a GameController phase by phase. Each test
 * starts a game through Begin, sets up cards by moving them between deck, trash, play area and
 * out-of-game, and puts cards into play with PutIntoPlay. It then advances with EnterPhase, which
 * stops at a chosen turn taker's phase with that phase's triggers run but not its action, or with
 * TestGame.RunTurnPhase, which carries out the current phase. Afterwards it asserts card
 * locations, hit points, the active phase and whether the game is over. WatchEndings hooks
 * OnDidPerformAction before play, so any game-over result raised later lands in its list.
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
    /// Rules the environment decks add: the environment's play phase, environment targets, cards
    /// that skip turns or change phase actions, cards that move cards between places, and the
    /// environment's ways of ending the game. Games are Baron Blade, Bunker (H = 1) and the
    /// environment; phases are entered with their triggers but without their actions unless a
    /// test runs them.
    /// </summary>
    public class EnvironmentRuleTests
    {
        [Fact]
        public void EnvironmentPlayPhasePlaysItsTopCardOnceAndReshufflesAnEmptyDeckFromItsTrash()
        {
            // Begin has already run StartGame, so the villain's opening cards, such as the Mobile
            // Defense Platform, are in play before any setup here.
            GameController gc = Begin("RookCity");
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            Card alley = env.FindCard("TwistingBackAlleys");
            Card racketeer = env.FindCard("AmbitiousRacketeer");
            Card taurus = env.FindCard("TonyTaurus");
            // Clearing the deck and then moving the racketeer and then the alley in leaves exactly
            // two cards, with the alley on top, as the assertions after the play phase show.
            env.MoveAllCards(env.Deck, env.OutOfGame);
            env.MoveCard(racketeer, env.Deck);
            env.MoveCard(alley, env.Deck);

            // EnterPhase stops at the environment's play phase without playing anything; the
            // single RunTurnPhase that follows makes the play.
            EnterPhase(gc, env, Phase.PlayCard);
            TestGame.RunTurnPhase(gc);
            Assert.Equal(env.PlayArea, alley.Location);
            Assert.Equal(new[] { racketeer }, env.Deck.Cards);
            // One run of the phase plays one card and moves on to End, so the environment plays
            // exactly once per turn.
            Assert.Equal(Phase.End, gc.Game.ActiveTurnPhase.Phase);

            // Next turn the deck is empty: the whole trash goes back into it and one card is played.
            env.MoveCard(racketeer, env.Trash);
            // Moving the racketeer out empties the deck, so the trash now holds the two cards that
            // must be shuffled back before the play.
            env.MoveCard(taurus, env.Trash);
            EnterPhase(gc, env, Phase.PlayCard);
            TestGame.RunTurnPhase(gc);
            Assert.Empty(env.Trash.Cards);
            // The shuffle decides which card comes up, so the test only requires exactly one of
            // the two in play at 10 HP, and the other back in the deck.
            Assert.Single(new[] { racketeer, taurus }, c => c.Location == env.PlayArea && c.HitPoints == 10);
            Assert.Single(env.Deck.Cards, c => c == racketeer || c == taurus);
        }

        [Fact]
        public void EnvironmentTargetHitsAtTheEndOfItsTurnAndGoesToTheEnvironmentTrashAtZeroHP()
        {
            GameController gc = Begin("InsulaPrimalis");
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            Card bunker = gc.FindTurnTakerController("Bunker").CharacterCard;
            Card rex = env.FindCard("EnragedTRex");
            // The T-Rex is put into play after the environment's Start, so the next EnterPhase
            // reaches this same turn's End and fires its end-of-turn trigger once.
            EnterPhase(gc, env, Phase.Start);
            PutIntoPlay(gc, rex);

            // Targets other than the T-Rex: Baron Blade 40, Bunker 30, Mobile Defense Platform 10;
            // the second highest takes 5 melee.
            EnterPhase(gc, env, Phase.End);
            // Bunker at 30 is second highest after Baron Blade at 40, so he takes the 5 melee: 30
            // - 5 = 25.
            Assert.Equal(25, bunker.HitPoints);
            Assert.Equal(40, gc.FindVillainTurnTakerController().CharacterCard.HitPoints);
            // The T-Rex skips itself when it picks a target, so its own 10 HP are untouched.
            Assert.Equal(10, rex.HitPoints);

            // 10 melee takes the T-Rex from 10 to 0, and a destroyed environment target goes to
            // the environment's trash.
            TestGame.Run(gc, gc.DealDamage(bunker, rex, 10, DamageType.Melee));
            Assert.Equal(env.Trash, rex.Location);
        }

        [Fact]
        public void HeroSkipsTheirTurnToDestroyVolcanicEruptionWhichPutsObsidianFieldIntoPlay()
        {
            // Every SkipTurn decision gets index 1, which the asserts show is the option that
            // skips; every other decision falls back to the first playable choice.
            GameController gc = Begin("InsulaPrimalis", d => d.SelectionType == SelectionType.SkipTurn ? 1 : (int?)null);
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            HeroTurnTaker bunker = gc.FindTurnTakerController("Bunker").ToHero().HeroTurnTaker;
            Card eruption = env.FindCard("VolcanicEruption");
            Card field = env.FindCard("ObsidianField");
            // The field starts in the trash, so finding it in the play area later shows the
            // eruption's destruction fetched it from there.
            env.MoveCard(field, env.Trash);
            // From the villain's End, one RunTurnPhase reaches Bunker's turn, as the assert at 83
            // shows, and that is where the skip is offered.
            EnterPhase(gc, gc.FindVillainTurnTakerController().TurnTaker, Phase.End);
            PutIntoPlay(gc, eruption);
            // The hand size is kept so that a skipped draw phase can be shown by an unchanged
            // hand.
            int hand = bunker.NumberOfCardsInHand;

            TestGame.RunTurnPhase(gc);
            Assert.Equal(bunker, gc.Game.ActiveTurnTaker);
            Assert.Equal(env.Trash, eruption.Location);
            Assert.Equal(env.PlayArea, field.Location);

            // Bunker's play, power and draw phases are skipped; the eruption no longer burns.
            TestGame.RunTurnPhase(gc);
            Assert.Equal(env, gc.Game.ActiveTurnTaker);
            Assert.Equal(Phase.Start, gc.Game.ActiveTurnPhase.Phase);
            Assert.Equal(hand, bunker.NumberOfCardsInHand);
            // Bunker still has his full 30 HP because the eruption was destroyed before it could
            // deal damage.
            Assert.Equal(30, bunker.CharacterCard.HitPoints);
        }

        [Fact]
        public void TimeFliesAddsAPlayAndADrawEvenInThePhaseItEntersAndTimeCrawlsReplacesItAndStopsThePowerPhase()
        {
            GameController gc = Begin("RealmOfDiscord");
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            HeroTurnTakerController bunker = gc.FindTurnTakerController("Bunker").ToHero();
            Card flies = env.FindCard("TimeFlies");
            Card crawls = env.FindCard("TimeCrawls");
            // A hand of exactly two known cards lets the test see a second play by the hand
            // emptying.
            bunker.HeroTurnTaker.ReplaceHand("HeavyPlating", "AmmoDrop");

            EnterPhase(gc, bunker.TurnTaker, Phase.PlayCard);
            // Put into play by a card, as an effect would, so it does not use up the hero's play.
            TestGame.Run(gc, gc.PlayCard(gc.FindEnvironmentTurnTakerController(), flies, true, cardSource: gc.FindCardController(flies).GetCardSource()));
            // With Time Flies in play, the one play phase plays both cards, leaving the hand
            // empty.
            TestGame.RunTurnPhase(gc);
            Assert.Empty(bunker.HeroTurnTaker.Hand.Cards);
            Assert.Equal(new[] { "AmmoDrop", "HeavyPlating" }, bunker.TurnTaker.PlayArea.Cards.Where(c => !c.IsCharacter).Select(c => c.Identifier).OrderBy(i => i));
            // The running phase has moved on to UsePower, and that phase still allows its action.
            Assert.True(gc.CanPerformPhaseAction(gc.Game.ActiveTurnPhase));
            TestGame.RunTurnPhase(gc);
            // After the power phase runs, the draw phase is active; its size now is the baseline
            // for the extra draw.
            int hand = bunker.HeroTurnTaker.NumberOfCardsInHand;
            TestGame.RunTurnPhase(gc);
            // One normal draw plus one added by Time Flies gives hand + 2.
            Assert.Equal(hand + 2, bunker.HeroTurnTaker.NumberOfCardsInHand);

            // Only one distortion stays in play.
            PutIntoPlay(gc, crawls);
            // Putting Time Crawls into play sends Time Flies to the trash.
            Assert.Equal(env.Trash, flies.Location);
            // A fresh two-card hand makes the reduced play visible: one card is played and one
            // stays.
            bunker.HeroTurnTaker.ReplaceHand("MaintenanceUnit", "GatlingGun");
            EnterPhase(gc, bunker.TurnTaker, Phase.PlayCard);
            TestGame.RunTurnPhase(gc);
            Assert.Equal(1, bunker.HeroTurnTaker.NumberOfCardsInHand);
            Assert.Equal(Phase.UsePower, gc.Game.ActiveTurnPhase.Phase);
            // Under Time Crawls the power phase is entered but its action is not allowed.
            Assert.False(gc.CanPerformPhaseAction(gc.Game.ActiveTurnPhase));
        }

        [Fact]
        public void TreasureMovesToAHeroPlayAreaWhenATrialIsDestroyedAndGivesThatHeroItsPower()
        {
            GameController gc = Begin("TombOfAnubis");
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            Card bunker = gc.FindTurnTakerController("Bunker").CharacterCard;
            Card idol = env.FindCard("IdolOfAnput");
            Card trap = env.FindCard("SpikeTrap");
            PutIntoPlay(gc, idol);
            PutIntoPlay(gc, trap);

            // 10 melee destroys the Spike Trap, a trial, and the idol moves to the play area of
            // the card that destroyed it.
            TestGame.Run(gc, gc.DealDamage(bunker, trap, 10, DamageType.Melee));
            Assert.Equal(env.Trash, trap.Location);
            Assert.Equal(bunker.Owner.PlayArea, idol.Location);

            // Bunker drops from 30 to 25, so that using the idol's power (index 0) has something
            // to restore; 27 shows it restored 2.
            TestGame.Run(gc, gc.DealDamage(bunker, bunker, 5, DamageType.Melee));
            TestGame.Run(gc, gc.UsePower(idol, 0));
            Assert.Equal(27, bunker.HitPoints);
        }

        [Fact]
        public void AkanaPlaysTheTopEnvironmentCardWhenAVillainTargetIsDestroyed()
        {
            GameController gc = Begin("TombOfAnubis");
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            Card bunker = gc.FindTurnTakerController("Bunker").CharacterCard;
            // The platform is taken from the villain's play area because the villain's opening put
            // it there.
            Card platform = gc.FindVillainTurnTakerController().TurnTaker.PlayArea.Cards.First(c => c.Identifier == "MobileDefensePlatform");
            Card urshe = env.FindCard("Urshe");
            PutIntoPlay(gc, env.FindCard("Akana"));
            // Moving Urshe to the deck puts it on top, so it is the card Akana's trigger plays.
            env.MoveCard(urshe, env.Deck);

            // 10 melee destroys the platform, a villain target, which is what makes Akana play the
            // environment's top card.
            TestGame.Run(gc, gc.DealDamage(bunker, platform, 10, DamageType.Melee));
            Assert.Equal(env.PlayArea, urshe.Location);
        }

        [Fact]
        public void SelfDestructSequenceTicksDownAtTheEnvironmentStartAndEndsTheGameAtZero()
        {
            GameController gc = Begin("WagnerMarsBase");
            // The listener is attached before any card moves, so no game-over result can be
            // missed.
            List<EndingResult> endings = WatchEndings(gc);
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            Card sequence = env.FindCard("SelfDestructSequence");
            // The sequence goes to the trash first so that it is not one of the two deck cards
            // recorded next.
            env.MoveCard(sequence, env.Trash);
            List<Card> topTwo = env.Deck.GetTopCards(2).ToList();
            PutIntoPlay(gc, sequence);
            // The sequence takes the deck's top two cards under it; both sides are sorted by
            // identifier because their order under it does not matter.
            Assert.Equal(topTwo.OrderBy(c => c.Identifier), sequence.UnderLocation.Cards.OrderBy(c => c.Identifier));

            // Two cards is fewer than H + 2 = 3, so the top one is discarded.
            EnterPhase(gc, env, Phase.Start);
            // At the environment's Start one of the two cards under the sequence goes to the trash
            // and one stays.
            Assert.Single(sequence.UnderLocation.Cards);
            Assert.Single(env.Trash.Cards, c => topTwo.Contains(c));
            Assert.Empty(endings);

            // The next environment Start discards the last card under the sequence; with none
            // left, the game ends in an environment defeat during round 2.
            EnterPhase(gc, env, Phase.Start);
            Assert.True(gc.IsGameOver);
            Assert.Equal(new[] { EndingResult.EnvironmentDefeat }, endings);
            Assert.Equal(2, gc.Game.Round);
        }

        [Fact]
        public void HeroSkipsTheirTurnToFeedTheSelfDestructSequenceWhichAbortsAtHPlusTwoCards()
        {
            GameController gc = Begin("WagnerMarsBase", d => d.SelectionType == SelectionType.SkipTurn ? 1 : (int?)null);
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            Card sequence = env.FindCard("SelfDestructSequence");
            // Stopping at the villain's End puts the sequence into play just before Bunker's turn,
            // where the skip is offered.
            EnterPhase(gc, gc.FindVillainTurnTakerController().TurnTaker, Phase.End);
            PutIntoPlay(gc, sequence);
            int deck = env.Deck.NumberOfCards;

            TestGame.RunTurnPhase(gc);
            // The sequence came in with 2 cards under it and Bunker's skip added one more from the
            // deck: 2 + 1 = 3, which equals H + 2 with H = 1.
            Assert.Equal(3, sequence.UnderLocation.NumberOfCards);
            Assert.Equal(deck - 1, env.Deck.NumberOfCards);

            // Aborted: the sequence and the three cards under it are destroyed into the trash.
            TestGame.RunTurnPhase(gc);
            Assert.Equal(env, gc.Game.ActiveTurnTaker);
            Assert.Equal(Phase.Start, gc.Game.ActiveTurnPhase.Phase);
            Assert.Equal(env.Trash, sequence.Location);
            Assert.Empty(sequence.UnderLocation.Cards);
            // The trash now holds 4 cards: the sequence itself and the 3 that were under it.
            Assert.Equal(4, env.Trash.NumberOfCards);
            Assert.False(gc.IsGameOver);
        }

        [Fact]
        public void LostInThePastReturnsTrashToTheDeckBottomAndLosesTheGameWhenTheTrashIsEmptyAtTheEnd()
        {
            GameController gc = Begin("SilverGulch1883");
            List<EndingResult> endings = WatchEndings(gc);
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            Card lost = env.FindCard("LostInThePast");
            // The card goes to the trash first so that the top two deck cards recorded next are
            // the ones it will move.
            env.MoveCard(lost, env.Trash);
            List<Card> topTwo = env.Deck.GetTopCards(2).ToList();
            EnterPhase(gc, gc.FindVillainTurnTakerController().TurnTaker, Phase.End);
            PutIntoPlay(gc, lost);
            // Playing Lost in the Past sends the top two deck cards into the trash, which then
            // holds exactly those two.
            Assert.Equal(topTwo.OrderBy(c => c.Identifier), env.Trash.Cards.OrderBy(c => c.Identifier));

            EnterPhase(gc, env, Phase.Start);
            // Each environment Start moves one trash card to the bottom of the deck, here one of
            // the two recorded cards.
            Assert.Contains(env.Deck.GetBottomCards(1).Single(), topTwo);
            Assert.Single(env.Trash.Cards);
            EnterPhase(gc, env, Phase.End);
            // At this End one card is still in the trash, so no ending is raised yet.
            Assert.Empty(endings);

            EnterPhase(gc, env, Phase.Start);
            Assert.Empty(env.Trash.Cards);
            // Now the trash is empty at the environment's End, which ends the game as an
            // environment defeat.
            EnterPhase(gc, env, Phase.End);
            Assert.True(gc.IsGameOver);
            Assert.Equal(new[] { EndingResult.EnvironmentDefeat }, endings);
        }

        [Fact]
        public void UnforgivingWastelandRemovesTargetsItsEnvironmentDestroysAndEndsAnUnwinnableGame()
        {
            // The Chairman is the villain here, so his underbosses can be put into play and
            // destroyed.
            GameController gc = Begin("TheFinalWasteland", villain: "TheChairman");
            List<EndingResult> endings = WatchEndings(gc);
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            TurnTaker chairman = gc.FindVillainTurnTakerController().TurnTaker;
            Card bunker = gc.FindTurnTakerController("Bunker").CharacterCard;
            Card snowman = env.FindCard("AbominableSnowman");
            PutIntoPlay(gc, env.FindCard("UnforgivingWasteland"));
            PutIntoPlay(gc, snowman);
            Card[] bosses = new[] { "TheBroker", "TheContract", "TheDeputy" }.Select(chairman.FindCard).ToArray();
            foreach (Card boss in bosses)
            {
                PutIntoPlay(gc, boss);
            }

            // A boss destroyed by an environment card (the snowman) is removed from the game
            // instead of going to the trash.
            TestGame.Run(gc, gc.DealDamage(snowman, bosses[0], 10, DamageType.Melee));
            Assert.Equal(chairman.OutOfGame, bosses[0].Location);
            // A boss destroyed by a hero goes to its owner's trash as usual, and the game goes on.
            TestGame.Run(gc, gc.DealDamage(bunker, bosses[1], 10, DamageType.Melee));
            Assert.Equal(chairman.Trash, bosses[1].Location);
            Assert.Empty(endings);

            // Unflipped and not advanced, the Chairman needs 3 of his 5 underbosses left in the game.
            chairman.MoveCard(bosses[1], chairman.OutOfGame);
            TestGame.Run(gc, gc.DealDamage(snowman, bosses[2], 10, DamageType.Melee));
            Assert.Equal(chairman.OutOfGame, bosses[2].Location);
            // With three of five removed, only two remain, so the Wasteland ends the game as an
            // environment defeat.
            Assert.True(gc.IsGameOver);
            Assert.Equal(new[] { EndingResult.EnvironmentDefeat }, endings);
        }

        /// <summary>
        /// Starts a game; choose may answer a decision, else (null) it gets its first playable choice.
        /// </summary>
        [Fact]
        public void PricklyCactusHitsBackWhoeverDealsMeleeDamageToAnEnvironmentTarget()
        {
            GameController gc = Begin("SilverGulch1883");
            TurnTaker env = gc.FindEnvironmentTurnTakerController().TurnTaker;
            Card bunker = gc.FindTurnTakerController("Bunker").CharacterCard;
            Card barrel = env.FindCard("StoutBarrel");
            // Entering the environment's Start first means the cactus and the barrel are put into
            // play during the environment's turn.
            EnterPhase(gc, env, Phase.Start);
            PutIntoPlay(gc, env.FindCard("PricklyCactus"));
            PutIntoPlay(gc, barrel);

            // Projectile damage to the barrel, or melee damage to a hero, is left alone.
            TestGame.Run(gc, gc.DealDamage(bunker, barrel, 1, DamageType.Projectile));
            TestGame.Run(gc, gc.DealDamage(bunker, bunker, 1, DamageType.Melee));
            // 30 - 1 = 29 comes only from the melee Bunker dealt himself; the projectile hit on
            // the barrel drew no response.
            Assert.Equal(29, bunker.HitPoints);

            // Melee damage to an environment target is answered with 2 melee to its source.
            TestGame.Run(gc, gc.DealDamage(bunker, barrel, 1, DamageType.Melee));
            // The barrel went from 10 to 9 and then to 8, while Bunker took 2 melee back: 29 - 2 =
            // 27.
            Assert.Equal(8, barrel.HitPoints);
            Assert.Equal(27, bunker.HitPoints);
        }

        private static GameController Begin(string environment, Func<IDecision, int?> choose = null, string villain = "BaronBlade")
        {
            // gc is declared before Create so that the decision callback can capture it and use it
            // once decisions come in after Create returns.
            GameController gc = null;
            // A null from choose, or no choose at all, falls through ?? to
            // TestGame.FirstPlayableChoice, so every decision gets an answer.
            gc = TestGame.Create(new[] { villain, "Bunker", environment }, 1, choose: d => (choose != null ? choose(d) : null) ?? TestGame.FirstPlayableChoice(gc, d));
            // StartGame is run to completion, so the villain's setup and opening are done before a
            // test changes anything.
            TestGame.Run(gc, gc.StartGame());
            return gc;
        }

        private static void PutIntoPlay(GameController gc, Card card)
        {
            // The card is played through the controller of its own owner, so villain, hero and
            // environment cards all go through this one path.
            TestGame.Run(gc, gc.PlayCard(gc.FindTurnTakerController(card.Owner), card, true));
        }

        /// <summary>
        /// Enters phase after phase, running their triggers but not their actions, until the turn
        /// taker's phase (or the end of the game).
        /// </summary>
        private static void EnterPhase(GameController gc, TurnTaker turnTaker, Phase phase)
        {
            // The 40-step cap stops the loop from running forever when the phase is never reached,
            // and the loop also stops when the game ends.
            for (int i = 0; i < 40 && !gc.IsGameOver; i++)
            {
                TestGame.Run(gc, gc.EnterNextTurnPhase());
                if (gc.Game.ActiveTurnPhase.TurnTaker == turnTaker && gc.Game.ActiveTurnPhase.Phase == phase)
                {
                    return;
                }
            }
            // Running out of steps fails the test, unless the game ended before the phase came up.
            Assert.True(gc.IsGameOver, "phase not reached");
        }

        private static List<EndingResult> WatchEndings(GameController gc)
        {
            List<EndingResult> endings = new List<EndingResult>();
            // The handler stays attached for the rest of the game, so the returned list keeps
            // filling as later actions end the game.
            gc.OnDidPerformAction += a =>
            {
                if (a is GameOverAction)
                {
                    endings.Add(((GameOverAction)a).EndingResult);
                }
                return TestGame.Nothing();
            };
            return endings;
        }
    }
}
