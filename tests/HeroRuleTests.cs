/*
 * Drives the card engine through scripted games to check the rules that hero decks add. Each test
 * builds a game with Start, whose decision callback reads a preferred-card list that the test may
 * keep filling afterwards. The test then puts cards into play, deals damage, uses powers or steps
 * through phases, and checks hit points, card locations and the journal. EnterPhase, SetHand, Find
 * and PutIntoPlay all act on the same GameController. Find prefers a copy in play, so a card with
 * several copies is looked up after it has been played.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// Hero rules added by the hero decks: equipment, powers that grant powers, cards under or
    /// next to other cards, incapacitated abilities and the fallback hero character controller.
    /// </summary>
    public class HeroRuleTests
    {
        /// <summary>
        /// A started game whose decisions answer yes, pick the first listed card that is a
        /// choice (targets, cards to play or move next to, cards whose power to use), else the
        /// first playable choice.
        /// </summary>
        private static GameController Start(List<Card> preferred, params string[] decks)
        {
            // gc is declared before Create so that the callback, which runs only later, can pass
            // the finished controller to FirstPlayableChoice.
            GameController gc = null;
            // The preferred list is captured by reference, so cards a test adds after Start steer
            // every decision that comes after.
            gc = TestGame.Create(decks, 1, choose: d =>
            {
                if (d is YesNoDecision)
                {
                    return 1;
                }
                SelectCardDecision select = d as SelectCardDecision;
                if (select != null)
                {
                    List<Card> choices = select.Choices.ToList();
                    // The pick follows the preferred list's order: the earliest preferred card
                    // that is offered wins. For example, with preferred {Prejudice, platform} and
                    // both offered, Prejudice is chosen.
                    Card wanted = preferred.FirstOrDefault(choices.Contains);
                    if (wanted != null)
                    {
                        return choices.IndexOf(wanted);
                    }
                }
                UsePowerDecision power = d as UsePowerDecision;
                if (power != null)
                {
                    // Here the decision's own order rules: the first offered power whose card is
                    // preferred. FindIndex gives -1 when no offered card is preferred, and Max
                    // turns that into 0, the first power.
                    return System.Math.Max(power.Choices.ToList().FindIndex(p => preferred.Contains(p.CardController.Card)), 0);
                }
                // Reached by select decisions that offer no preferred card, and by every other
                // kind of decision.
                return TestGame.FirstPlayableChoice(gc, d);
            });
            // StartGame is followed by one phase advance, so each test begins with an active turn
            // phase.
            TestGame.Run(gc, gc.StartGame());
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            return gc;
        }

        /// <summary>
        /// Enters phases, running only their start and end responses, until the given phase of
        /// the given turn taker is active.
        /// </summary>
        private static void EnterPhase(GameController gc, string turnTaker, Phase phase)
        {
            // The loop stops as soon as the phase matches, so an already active phase is kept. The
            // cap of 40 advances ends the search for a phase that never comes, and the assert
            // below then fails with both phases in its message.
            for (int i = 0; i < 40 && !(gc.ActiveTurnPhase.TurnTaker.Identifier == turnTaker && gc.ActiveTurnPhase.Phase == phase); i++)
            {
                TestGame.Run(gc, gc.EnterNextTurnPhase());
            }
            Assert.Equal(turnTaker + " " + phase, gc.ActiveTurnPhase.TurnTaker.Identifier + " " + gc.ActiveTurnPhase.Phase);
        }

        private static void SetHand(GameController gc, string hero, params string[] identifiers)
        {
            HeroTurnTaker htt = (HeroTurnTaker)gc.FindTurnTakerController(hero).TurnTaker;
            // The hand is copied first because moving its cards out changes the collection being
            // iterated. With no identifiers given, the hand ends empty.
            foreach (Card card in htt.Hand.Cards.ToList())
            {
                htt.MoveCard(card, htt.Deck);
            }
            foreach (string identifier in identifiers)
            {
                // Find may return a copy that is in play, and this moves that copy into the hand.
                htt.PutInHand(Find(gc, identifier));
            }
        }

        /// <summary>
        /// The card with the identifier, a copy in play first.
        /// </summary>
        private static Card Find(GameController gc, string identifier)
        {
            // OrderBy is stable, so copies with the same play state keep the game's card order.
            // First throws when no card has the identifier.
            return gc.Game.GetAllCards().Where(c => c.Identifier == identifier).OrderBy(c => c.IsInPlay ? 0 : 1).First();
        }

        private static void PutIntoPlay(GameController gc, params string[] identifiers)
        {
            foreach (string identifier in identifiers)
            {
                Card card = Find(gc, identifier);
                // Played through the controller of the card's owner, so the card's play text runs
                // and any decision it asks goes to the Start callback.
                TestGame.Run(gc, gc.PlayCard(gc.FindTurnTakerController(card.Owner), card, true));
            }
        }

        [Fact]
        public void FlameBarrierHitsBackTheCardThatDamagedRaButNotRaHimself()
        {
            // With an empty preferred list, every selection falls back to the first playable
            // choice.
            GameController gc = Start(new List<Card>(), "BaronBlade", "Ra", "Legacy", "Megalopolis");
            PutIntoPlay(gc, "FlameBarrier");
            Card ra = gc.FindTurnTakerController("Ra").CharacterCard;
            Card legacy = gc.FindTurnTakerController("Legacy").CharacterCard;

            // Ra loses 1 to Legacy's hit, and Legacy takes the barrier's damage back, which gives
            // the pair checked below.
            TestGame.Run(gc, gc.DealDamage(legacy, ra, 1, DamageType.Melee));
            Assert.Equal(new int?[] { 29, 28 }, new[] { ra.HitPoints, legacy.HitPoints });

            // From 29, one point Ra deals himself leaves 28, so the barrier does not hit Ra back.
            TestGame.Run(gc, gc.DealDamage(ra, ra, 1, DamageType.Melee));
            Assert.Equal(28, ra.HitPoints);
        }

        [Fact]
        public void SavageManaKeepsTargetsHakaDestroysAndItsPowerSpendsThemForDoubleDamage()
        {
            List<Card> preferred = new List<Card>();
            GameController gc = Start(preferred, "BaronBlade", "Haka", "Megalopolis");
            Card haka = Find(gc, "HakaCharacter");
            Card baron = Find(gc, "BaronBladeCharacter");
            Card platform = Find(gc, "MobileDefensePlatform");
            Card savageMana = Find(gc, "SavageMana");
            // Battalion is looked up after being played so that Find returns the copy in play.
            PutIntoPlay(gc, "SavageMana", "BladeBattalion");
            Card battalion = Find(gc, "BladeBattalion");

            TestGame.Run(gc, gc.DealDamage(haka, platform, 10, DamageType.Melee));
            TestGame.Run(gc, gc.DealDamage(haka, battalion, 10, DamageType.Melee));

            // Sorting on c == battalion puts false first, so the order is platform then battalion
            // whatever order they were moved under Savage Mana.
            Assert.Equal(new[] { platform, battalion }, savageMana.UnderLocation.Cards.OrderBy(c => c == battalion));

            // Baron Blade is added only now, so earlier decisions were not steered toward him, and
            // the power's target choice picks him.
            preferred.Add(baron);
            TestGame.Run(gc, gc.UsePower(savageMana, 0));

            Assert.Equal(new[] { platform, battalion }, baron.Owner.Trash.Cards.OrderBy(c => c == battalion));
            // In the trash the platform reads its full 10 again. Baron Blade's 40 HP, as the deck
            // browser shows, minus 2 × 2 = 4 leaves 36.
            Assert.Equal(10, platform.HitPoints);
            // 2X toxic with X = 2 cards destroyed from under Savage Mana.
            Assert.Equal(36, baron.HitPoints);
        }

        [Fact]
        public void IncapacitatedHeroWithoutOwnControllerSendsOthersCardsUnderItsCardsHomeAndItsOwnOutOfTheGame()
        {
            List<Card> preferred = new List<Card>();
            // Legacy joins so that another hero is still active after Haka is incapacitated.
            GameController gc = Start(preferred, "BaronBlade", "Haka", "Legacy", "Megalopolis");
            Card haka = Find(gc, "HakaCharacter");
            Card platform = Find(gc, "MobileDefensePlatform");
            HeroTurnTaker hakaTurnTaker = (HeroTurnTaker)haka.Owner;
            PutIntoPlay(gc, "SavageMana", "Taiaha");
            TestGame.Run(gc, gc.DealDamage(haka, platform, 10, DamageType.Melee));
            // The destroyed platform went under Savage Mana rather than to the trash.
            Assert.True(platform.Location.IsUnderCard);
            // Savage Mana returns the cards under it when it leaves play; Taiaha has no such text.
            TurnTaker baron = platform.Owner;
            // The top card of Baron Blade's deck is moved by hand under Taiaha, so another
            // player's card sits under a Haka card that has no text for it.
            Card underTaiaha = baron.Deck.TopCard;
            baron.MoveCard(underTaiaha, Find(gc, "Taiaha").UnderLocation);
            // Haka has no controller of his own, so the fallback hero character controller handles
            // the incapacitation.
            Assert.IsType<HeroCharacterCardController>(gc.FindCardController(haka));

            TestGame.Run(gc, gc.DealDamage(baron.CharacterCard, haka, 30, DamageType.Melee));

            Assert.True(haka.IsFlipped);
            // The character card is flipped where it lies, not moved.
            Assert.Equal(hakaTurnTaker.PlayArea, haka.Location);
            Assert.Equal(baron.Trash, platform.Location);
            // The card under Taiaha goes to its owner's trash, while Taiaha itself leaves the game
            // with the rest of Haka's cards.
            Assert.Equal(baron.Trash, underTaiaha.Location);
            Assert.All(hakaTurnTaker.GetAllCards().Where(c => c != haka), c => Assert.Equal(hakaTurnTaker.OutOfGame, c.Location));
            // An incapacitated hero's turn keeps only these three phases.
            Assert.Equal(new[] { Phase.Start, Phase.UseIncapacitatedAbility, Phase.End }, hakaTurnTaker.TurnPhases.Select(p => p.Phase));
            // Legacy remains, so the game goes on.
            Assert.False(gc.IsGameOver);
        }

        [Fact]
        public void AmmoNextToAGunBoostsOnlyThatGunsPowerEvenWhenPrideUsesItThenIsSpent()
        {
            List<Card> preferred = new List<Card>();
            GameController gc = Start(preferred, "BaronBlade", "Expatriette", "Megalopolis");
            Card platform = Find(gc, "MobileDefensePlatform");
            // Both are preferred, so Hollow Points goes next to Prejudice, and Pride's choices
            // pick Prejudice's power and the platform as the target.
            Card prejudice = Find(gc, "Prejudice");
            Card hollowPoints = Find(gc, "HollowPoints");
            preferred.AddRange(new[] { prejudice, platform });
            PutIntoPlay(gc, "Pride", "Prejudice", "HollowPoints");
            Assert.Equal(prejudice.NextToLocation, hollowPoints.Location);

            // The platform falls from 10 by Pride's 2 and then Prejudice's 2 + 2, to 4.
            TestGame.Run(gc, gc.UsePower(Find(gc, "Pride"), 0));

            // Pride 2, then Prejudice's power through Pride: 2 + 2 from the Hollow Points.
            Assert.Equal(4, platform.HitPoints);
            // The ammo is spent after one boosted use and goes to the trash, while the gun stays
            // in play.
            Assert.Equal(hollowPoints.Owner.Trash, hollowPoints.Location);
            Assert.True(prejudice.IsInPlayAndNotUnderCard);
        }

        [Fact]
        public void BountyNextToATargetBoostsChronoRangerAndHisFirstPowerEachTurnWhenThatTargetDealsDamage()
        {
            List<Card> preferred = new List<Card>();
            GameController gc = Start(preferred, "BaronBlade", "ChronoRanger", "Megalopolis");
            Card chrono = Find(gc, "ChronoRangerCharacter");
            Card platform = Find(gc, "MobileDefensePlatform");
            Card bounty = Find(gc, "TheUltimateTarget");
            // The platform is preferred, so the bounty goes next to it and the power targets it.
            preferred.Add(platform);
            PutIntoPlay(gc, "TheMasadah", "TheUltimateTarget");
            Assert.Equal(platform.NextToLocation, bounty.Location);

            // Damage that the bounty's target deals to Chrono Ranger triggers his character power
            // against it: 10 − 2 = 8.
            TestGame.Run(gc, gc.DealDamage(platform, chrono, 1, DamageType.Melee));
            // His character power: 1 projectile, plus 1 to the target of the bounty.
            Assert.Equal(8, platform.HitPoints);

            // Only the first damage each turn: else The Masadah's power would deal 1 + 1 more.
            TestGame.Run(gc, gc.DealDamage(platform, chrono, 1, DamageType.Melee));
            // Still 8: a second hit by the same target in the same turn triggers nothing, and the
            // journal holds only one power use.
            Assert.Equal(8, platform.HitPoints);
            Assert.Single(gc.Game.Journal.UsePowerEntriesThisTurn());
        }

        [Fact]
        public void GolemsWaitOutUnitysPlayPhaseAndHerPowerTradesAnEquipmentForOne()
        {
            List<Card> preferred = new List<Card>();
            GameController gc = Start(preferred, "BaronBlade", "Unity", "Megalopolis");
            Card turretBot = Find(gc, "TurretBot");
            Card volatileParts = Find(gc, "VolatileParts");
            // Only these two cards are in the hand, so the play phase can choose only between
            // them.
            SetHand(gc, "Unity", "TurretBot", "VolatileParts");

            EnterPhase(gc, "Unity", Phase.PlayCard);
            // Turret Bot is refused by card text while the play phase is active.
            Assert.Equal(CanPlayCardResult.CannotBecauseCardText, gc.CanPlayCard(gc.FindCardController(turretBot)));
            // RunTurnPhase runs the active phase with the Start callback's choices, then enters
            // the next phase.
            TestGame.RunTurnPhase(gc);
            Assert.True(volatileParts.IsInPlayAndNotUnderCard);
            Assert.True(turretBot.IsInHand);

            // In the next phase her power destroys Volatile Parts and puts Turret Bot from the
            // hand into play.
            TestGame.RunTurnPhase(gc);
            Assert.Equal(volatileParts.Owner.Trash, volatileParts.Location);
            Assert.True(turretBot.IsInPlayAndNotUnderCard);
            Assert.Equal(10, turretBot.HitPoints);
        }

        [Fact]
        public void PowersGrantedByOtherCardsAndTheLegacyRingsExtraPowerEachTurn()
        {
            List<Card> preferred = new List<Card>();
            GameController gc = Start(preferred, "BaronBlade", "TheArgentAdept", "Legacy", "Megalopolis");
            Card platform = Find(gc, "MobileDefensePlatform");
            // The order within this list matters only for select decisions. Power choices follow
            // the decision's own order.
            preferred.AddRange(new[] { platform, Find(gc, "MotivationalCharge"), Find(gc, "NextEvolution") });
            PutIntoPlay(gc, "InspiringSupertonic", "MotivationalCharge", "NextEvolution", "TheLegacyRing");

            // The Argent Adept's power performs Inspiring Supertonic: Legacy uses Motivational Charge.
            EnterPhase(gc, "TheArgentAdept", Phase.UsePower);
            // The Argent Adept's power performs Inspiring Supertonic, and Legacy uses Motivational
            // Charge against the platform: 10 − 2 = 8.
            TestGame.RunTurnPhase(gc);
            Assert.Equal(8, platform.HitPoints);
            Assert.Equal(new[] { "TheArgentAdeptCharacter", "MotivationalCharge" }, gc.Game.Journal.UsePowerEntriesThisTurn().Select(e => e.CardWithPower.Identifier));

            // Journal entries are counted per turn, so Legacy's turn starts with none. The Legacy
            // Ring's extra power lets him use two.
            EnterPhase(gc, "Legacy", Phase.UsePower);
            TestGame.RunTurnPhase(gc);
            Assert.Equal(new[] { "MotivationalCharge", "NextEvolution" }, gc.Game.Journal.UsePowerEntriesThisTurn().Select(e => e.CardWithPower.Identifier));
            // 8 falls to 6 across Legacy's two powers.
            Assert.Equal(6, platform.HitPoints);
        }

        [Fact]
        public void IncapacitatedAbilityInItsPhasePutsAnotherHerosEquipmentFromTheTrashIntoPlay()
        {
            List<Card> preferred = new List<Card>();
            GameController gc = Start(preferred, "BaronBlade", "MrFixer", "TheWraith", "Megalopolis");
            Card fixer = Find(gc, "MrFixerCharacter");
            Card razor = Find(gc, "RazorOrdnance");
            HeroTurnTaker wraith = (HeroTurnTaker)razor.Owner;
            // Razor Ordnance starts in The Wraith's trash so that the ability finds an equipment
            // card there to put into play.
            wraith.MoveCard(razor, wraith.Trash);
            // 30 damage incapacitates Mr. Fixer, so his turns now hold the incapacitated ability
            // phase.
            TestGame.Run(gc, gc.DealDamage(Find(gc, "BaronBladeCharacter"), fixer, 30, DamageType.Melee));

            EnterPhase(gc, "MrFixer", Phase.UseIncapacitatedAbility);
            TestGame.RunTurnPhase(gc);

            Assert.Equal(wraith.PlayArea, razor.Location);
            // Exactly one incapacitated ability was used, and index 0 is the first one.
            UseIncapacitatedAbilityJournalEntry entry = Assert.Single(gc.Game.Journal.Entries.OfType<UseIncapacitatedAbilityJournalEntry>());
            Assert.Equal(0, entry.AbilityIndex);
            // After the ability, the turn has moved on to Mr. Fixer's end phase.
            Assert.Equal("MrFixer", gc.ActiveTurnPhase.TurnTaker.Identifier);
            Assert.Equal(Phase.End, gc.ActiveTurnPhase.Phase);
        }

        [Fact]
        public void DivineFocusWithAnEmptyHandAsksNoCardToDiscard()
        {
            GameController gc = Start(new List<Card>(), "BaronBlade", "Fanatic", "Megalopolis");
            PutIntoPlay(gc, "DivineFocus");
            // The hand is emptied after Divine Focus is in play, so its start-of-turn decision
            // finds no cards.
            SetHand(gc, "Fanatic");
            List<IDecision> decisions = new List<IDecision>();
            // Records each decision raised from here on and answers it with nothing.
            gc.OnMakeDecisions += d =>
            {
                decisions.Add(d);
                return TestGame.Nothing();
            };

            // Entering Fanatic's start phase runs Divine Focus's start response.
            EnterPhase(gc, "Fanatic", Phase.Start);

            // A select decision with no choices would be a discard asked of an empty hand.
            Assert.DoesNotContain(decisions, d => d is SelectCardDecision && !((SelectCardDecision)d).Choices.Any());
        }

        [Fact]
        public void EquipmentIsFoundByKeywordByInventoryBarrageForItsOwnerAndByAVillainCardForAll()
        {
            List<Card> preferred = new List<Card>();
            GameController gc = Start(preferred, "CitizenDawn", "TheWraith", "Unity", "Megalopolis");
            Card summer = Find(gc, "CitizenSummer");
            Card volatileParts = Find(gc, "VolatileParts");
            Card turretBot = Find(gc, "TurretBot");
            HeroTurnTaker wraith = (HeroTurnTaker)Find(gc, "TheWraithCharacter").Owner;
            string[] wraithEquipment = { "RazorOrdnance", "ThrowingKnives", "StunBolt" };
            // Summer is preferred, so Inventory Barrage's damage goes to her.
            preferred.Add(summer);
            PutIntoPlay(gc, wraithEquipment);
            // Unity's equipment and golem enter before the barrage, which acts when it is played.
            PutIntoPlay(gc, "VolatileParts", "TurretBot", "InventoryBarrage");

            // 2 projectile damage for each of The Wraith's 3 equipment cards destroyed.
            Assert.Equal(4, summer.HitPoints);
            // 3 × 2 = 6 damage. All three of The Wraith's cards are in her trash, while Unity's
            // Volatile Parts stays because the barrage counts only its owner's equipment.
            Assert.All(wraithEquipment, id => Assert.Equal(wraith.Trash, Find(gc, id).Location));
            Assert.True(volatileParts.IsInPlayAndNotUnderCard);

            // The villain card destroys the equipment of every hero. Volatile Parts goes, and
            // Turret Bot stays because it lacks the keyword.
            PutIntoPlay(gc, "DevastatingAurora");
            Assert.Equal(volatileParts.Owner.Trash, volatileParts.Location);
            Assert.True(turretBot.IsInPlayAndNotUnderCard);
        }

        [Fact]
        public void InventivePreparationAlsoAsksAboutTheLastCardOfADeck()
        {
            GameController gc = Start(new List<Card>(), "BaronBlade", "TheArgentAdept", "Legacy", "Megalopolis");
            HeroTurnTaker legacy = (HeroTurnTaker)gc.FindTurnTakerController("Legacy").TurnTaker;
            // Leaves a single card in Legacy's deck.
            foreach (Card card in legacy.Deck.Cards.Skip(1).ToList())
            {
                legacy.MoveCard(card, legacy.Trash);
            }
            PutIntoPlay(gc, "InventivePreparation");

            // Activates the card's "perform" ability directly.
            TestGame.Run(gc, gc.FindCardController(Find(gc, "InventivePreparation")).ActivateAbility("perform"));

            // The deck's last card was still offered, and afterwards it is neither revealed nor in
            // the deck.
            Assert.Empty(legacy.Revealed.Cards);
            Assert.Empty(legacy.Deck.Cards);
        }

        [Fact]
        public void TwistTheEtherAsksAgainInTheRealPassWhenItsPretendPassWasStoppedByAnImmunity()
        {
            // The second hit is turned cold in the pretend pass, which the Abominable Snowman is
            // immune to, and stays melee in the real pass.
            int types = 0;
            GameController gc = null;
            // The count runs over every damage-type decision in the game, and only the third is
            // answered Cold. All others get Melee.
            gc = TestGame.Create(new[] { "BaronBlade", "TheVisionary", "Bunker", "TheFinalWasteland" }, 1, choose: d =>
            {
                SelectDamageTypeDecision type = d as SelectDamageTypeDecision;
                if (type != null)
                {
                    return type.Choices.ToList().IndexOf(++types == 3 ? DamageType.Cold : DamageType.Melee);
                }
                SelectCardDecision select = d as SelectCardDecision;
                // Twist the Ether is placed next to Bunker, so it acts on the damage Bunker deals.
                return select != null && select.SelectionType == SelectionType.MoveCardNextToCard ? select.Choices.ToList().IndexOf(Find(gc, "BunkerCharacter")) : TestGame.FirstPlayableChoice(gc, d);
            });
            TestGame.Run(gc, gc.StartGame());
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            PutIntoPlay(gc, "AbominableSnowman", "TwistTheEther");
            Card bunker = Find(gc, "BunkerCharacter");
            Card snowman = Find(gc, "AbominableSnowman");

            TestGame.Run(gc, gc.DealDamage(bunker, snowman, 2, DamageType.Melee));
            TestGame.Run(gc, gc.DealDamage(bunker, snowman, 2, DamageType.Melee));

            // Both hits land, which happens only if the real pass asks for the type again after
            // the cold choice was stopped by the immunity.
            Assert.Equal(4, snowman.HitPoints);
        }
    }
}
