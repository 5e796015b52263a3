/*
 * Builds scripted game states for multiplayer testing. Each Pre_ method creates a Model.Game from
 * a list of deck identifiers, places named cards into play or into a hero's hand, and can choose
 * whose turn it is. Each Post_ method works on GameController.Game instead of the returned game,
 * so it only has an effect once the controller holds the running game. The SetupTestingGame
 * methods are entry points that return a game and report through a ref flag whether it should be
 * started; the PerformPostGameStart methods follow them after start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Model = Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public partial class UIGameView : MonoBehaviour {
        Model.Game Pre_AfkMode()
        {
            // The identifier list mixes villain, heroes and environment; the same helper is reused
            // by every Pre_ preset with its own list.
            Model.Game game = MakeGame(new[] { "PlagueRat", "TheArgentAdept", "Bunker", "Tempest", "TheWraith", "TombOfAnubis" }, false, null, 1);
            PutIntoPlay(game, "Bunker", new[] { "GattlingGun" });
            PutIntoPlay(game, "TheArgentAdept", new[] { "InventivePreparation" });
            PutIntoPlay(game, "Tempest", new[] { "LocalizedHurricane", "GrievousHailStorm" });
            // Unlike PutIntoPlay, this leaves the card in Tempest's hand, so it is available to
            // play during the test.
            PutInHand(game, "Tempest", new[] { "IntoTheStratosphere" });
            PutIntoPlay(game, "TombOfAnubis", new[] { "RodOfAnubis", "SpikeTrap" });
            return game;
        }
        void Post_AfkMode()
        {
            // Acts on the live game, so Plague Rat starts the test at 1 hit point.
            SetHitPoints(GameController.Game, "PlagueRat", 1);
        }

        Model.Game Pre_MultiDecisionChanges()
        {
            Model.Game game = MakeGame(new[] { "BaronBlade", "TheArgentAdept", "Bunker", "Tempest", "TheWraith", "InsulaPrimalis" }, false, null, 1);
            PutIntoPlay(game, "TheArgentAdept", new[] { "InventivePreparation" });
            PutInHand(game, "Tempest", new[] { "ReclaimFromTheDeep" });
            PutInHand(game, "TheArgentAdept", new[] { "VernalSonata" });
            PutIntoPlay(game, "InsulaPrimalis", new[] { "RiverOfLava" });
            return game;
        }
        void Post_MultiDecisionChanges()
        {
            // Arranges the named cards in each deck so the scenario draws known cards rather than
            // random ones.
            StackDeck(GameController.Game, "BaronBlade", new[] { "ConsiderThePriceOfVictory" });
            StackDeck(GameController.Game, "InsulaPrimalis", new[] { "PrimordialPlantLife" });
        }

        Model.Game Pre_BlockingTextOnVillainEnvironmentTurns()
        {
            Model.Game game = MakeGame(new[] { "TheEnnead", "Expatriette", "Ra", "Tempest", "RuinsOfAtlantis" }, false, null, 3);
            PutIntoPlay(game, "Expatriette", new[] { "SubmachineGun" });
            // Makes Tempest the active turn taker, so the test does not start on the first deck's
            // turn.
            SetTurnTaker(game, "Tempest");
            return game;
        }
        void Post_BlockingTextOnVillainEnvironmentTurns()
        {
            StackDeck(GameController.Game, "RuinsOfAtlantis", new[] { "AtlanteanFontOfPower" });
            // Each entry is one card, so FlameSpike is listed twice to stack two copies.
            StackDeck(GameController.Game, "Ra", new[] { "FlameSpike", "FlameSpike" });
            StackDeck(GameController.Game, "Expatriette", new[] { "FlakJacket", "Unload" });

            // This overload names a card, "Set", inside TheEnnead's cards rather than the turn
            // taker's character as a whole.
            SetHitPoints(GameController.Game, "TheEnnead", "Set", 1);
        }

        Model.Game Pre_ShowMessageToOthersWhenCardsGoUnderCards()
        {
            Model.Game game = MakeGame(new[] { "GrandWarlordVoss", "Haka", "Bunker", "TheVisionary", "RuinsOfAtlantis" }, false, null, 1);
            PutIntoPlay(game, "Haka", new[]
            {
                "SavageMana"
            });
            PutIntoPlay(game, "Bunker", new[]
            {
                "OmniCannon"
            });
            PutIntoPlay(game, "TheVisionary", new [] { "Foresight" });
            PutInHand(game, "Haka", new[] { "Rampage" });

            SetTurnTaker(game, "Haka");

            return game;
        }

        Model.Game Pre_MiniPack2()
        {
            Model.Game game = MakeGame(new[] { "MissInformation", "TheScholar", "Bunker", "TheVisionary", "TheFinalWasteland" }, false, null, 1);
            PutIntoPlay(game, "TheScholar", new[] { "FleshToIron" });
            PutIntoPlay(game, "Bunker", new[] { "FlakCannon" });

            PutIntoPlay(game, "TheVisionary", new[] { "Foresight" });

            PutInHand(game, "TheScholar", new [] { "KnowWhenToTurnLoose" });

            PutIntoPlay(game, "MissInformation", new[] { "ThreatToThePresident" });
            SetTurnTaker(game, "TheScholar");
            return game;
        }

        Model.Game SetupTestingGameJeanMarc(ref bool shouldStartGame)
        {
            shouldStartGame = true;

            Model.Game game = Pre_MiniPack2();

            // First() throws if the game has no hero turn taker.
            Model.TurnTaker heroWeControl = game.TurnTakers.Where(tt => tt.IsHero).First();
            // The first client to run this claims the first hero. A later client finds it already
            // taken and instead claims every other hero. With the Pre_MiniPack2 heroes, that gives
            // one player the first hero and the other player the remaining two.
            if (MultiplayerManager.PlayerControllingHero(heroWeControl.Identifier) == null)
            {
                MultiplayerManager.StartControllingHero(heroWeControl.Identifier);
            }
            else
            {
                var otherHeroes = game.TurnTakers.Where(tt => tt.IsHero).Skip(1);
                otherHeroes.ForEach(tt => MultiplayerManager.StartControllingHero(tt.Identifier));
            }
            
            return game;
        }

        void PerformPostGameStartTestingSetupJeanMarc(Model.Game game)
        {
        }

        Model.Game SetupTestingGameJennifer(ref bool shouldStartGame)
        {
            var dataContainer = new GameObject("NewGameDataContainer");
            var newGameData = dataContainer.AddComponent<NewGameDataContainer>();
            var heroesToUse = new Dictionary<string, string>();
            heroesToUse["Legacy"] = "YoungLegacyCharacter";
            Log.Level = Handelabra.Sentinels.Engine.LogLevel.Error;
            shouldStartGame = true;
            // Builds the game directly instead of through MakeGame, passing the hero-variant map
            // as the third argument.
            Model.Game game = new Model.Game(new List<string>()
            {
           
                                "MissInformation",
                                "AbsoluteZero",
                                "TheScholar",
                                "Ra",
                                "Tachyon",
                                "Tempest",
                                "TheFinalWasteland"
                           
                }, false, heroesToUse, null, false);
            Model.HeroTurnTaker absoluteZero = game.FindTurnTaker("AbsoluteZero").ToHero();
            absoluteZero.PutInHand(new[] { "Impale", "Impale", "Impale" });
            Model.HeroTurnTaker tachyon = game.FindTurnTaker("Tachyon").ToHero();
            tachyon.PutInHand(new[] { "HypersonicAssault" });
            Model.HeroTurnTaker scholar = game.FindTurnTaker("TheScholar").ToHero();
            // MaximumHitPoints is nullable and .Value throws if it has no value. For example, a
            // maximum of 30 would leave The Scholar at 2.
            scholar.CharacterCard.SetHitPoints(scholar.CharacterCard.MaximumHitPoints.Value - 28);
            Model.HeroTurnTaker ra = game.FindTurnTaker("Ra").ToHero();
            ra.CharacterCard.SetHitPoints(ra.CharacterCard.MaximumHitPoints.Value - 9);
            ra.PutIntoPlay(new[] { "FlameBarrier" });
            // Relies on list order: the first turn taker is the MissInformation deck.
            // MisplacedMemo is listed twice to put two copies into play.
            var missInformation = game.TurnTakers.First();
            missInformation.PutIntoPlay(new[] { "ConcealedBetrayal", "InsiderKnowledge", "MisplacedMemo", "MisplacedMemo" });
            var finalWasteland = game.TurnTakers.Last();
            // Starts the game in Tachyon's first turn phase. ElementAt(0) throws if Tachyon has no
            // phases.
            game.SetActiveTurnPhase(tachyon.TurnPhases.ElementAt(0));
            // Overrides the earlier true, so the caller receives false and does not start this
            // game itself.
            shouldStartGame = false;
            return game;

        }

        void PerformPostGameStartTestingSetupJennifer()
        {
            // Reuses the scroll-view post-start step, which stacks the environment deck of
            // whatever game is running.
            JPost_ScrollView();
        }

        /// <summary>
        /// Sets up a five-deck game with cards already in play for three heroes, and asks the
        /// caller to start it.
        /// </summary>
        Model.Game JPre_ScollView(ref bool shouldStartGame)
        {
            Model.Game game = new Model.Game(new List<string>(){
                                "BaronBlade",
                                "TheWraith",
                                "Tempest",
                                "Haka",
                                "Megalopolis"
                           }, false, null, null, false);
            Model.HeroTurnTaker wraith = game.FindTurnTaker("TheWraith").ToHero();
            wraith.PutIntoPlay(new[] { "SmokeBombs", "StunBolt" });
            Model.HeroTurnTaker tempest = game.FindTurnTaker("Tempest").ToHero();
            tempest.PutIntoPlay(new[] { "OtherworldlyResilience" });
            Model.HeroTurnTaker haka = game.FindTurnTaker("Haka").ToHero();
            haka.PutIntoPlay(new[] { "TaMoko" });
            shouldStartGame = true;
            return game;
        }

        void JPost_ScrollView()
        {
            // Looks up the environment through the live controller rather than by identifier, so
            // this works for any environment deck in the running game.
            var environment = GameController.FindEnvironmentTurnTakerController();
            environment.TurnTaker.StackDeck(new[] { "CrampedQuartersCombat" }, false);

        }
    }
}
