using System.Collections.Generic;
using System.IO;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.View;
using UnityEngine;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// The client's own rules, through its classes on the Unity stand-in: screen navigation, undo
    /// points and promo offers.
    /// </summary>
    public class ClientRuleTests : System.IDisposable
    {
        private static readonly string[] Decks = { "BaronBlade", "AbsoluteZero", "Bunker", "Fanatic", "Megalopolis" };
        private readonly List<string> _builtScenes = new List<string>();

        public ClientRuleTests()
        {
            UnityRuntime.Reset();
            UnityRuntime.PersistentDataPath = Path.Combine(Path.GetTempPath(), "ClientRuleTests", Path.GetRandomFileName());
            UnityRuntime.SceneBuilder = name => { _builtScenes.Add(name); return true; };
        }

        public void Dispose()
        {
            UnityRuntime.Reset();
            UnityRuntime.SceneBuilder = null;
        }

        private string Navigate(System.Action navigation)
        {
            navigation();
            UnityRuntime.RunFrame(0.1f);
            return Application.loadedLevelName;
        }

        [Fact]
        public void MenuControllerPushesPopsAndPopsToRootByLoadingScenes()
        {
            MenuController.SetRootViewController("MainMenu");

            Assert.Equal("SetupGame", Navigate(() => MenuController.PushViewController("SetupGame")));
            Assert.Equal("Loading", Navigate(() => MenuController.PushViewController("Loading")));
            Assert.Equal("SetupGame", Navigate(MenuController.PopViewController));
            // Pushing a scene already on the stack goes back to it rather than stacking it twice.
            Navigate(() => MenuController.PushViewController("EndGame"));
            Navigate(() => MenuController.PushViewController("SetupGame"));
            Assert.Equal("MainMenu", Navigate(MenuController.PopViewController));
            Navigate(() => MenuController.PushViewController("SetupGame"));
            Navigate(() => MenuController.PushViewController("Loading"));
            Assert.Equal("MainMenu", Navigate(MenuController.PopToRootViewController));
            Assert.Equal(new[] { "SetupGame", "Loading", "SetupGame", "EndGame", "SetupGame", "MainMenu", "SetupGame", "Loading", "MainMenu" }, _builtScenes);
        }

        [Fact]
        public void UndoPointsAreListedLoadedAndLaterOnesDroppedWhenAnEarlierIsRestored()
        {
            GameController gameController = TestGame.Create(Decks, 2);
            TestGame.Run(gameController, gameController.StartGame());
            TestGame.Run(gameController, gameController.EnterNextTurnPhase());
            List<TurnPhase> saved = new List<TurnPhase>();
            for (int i = 0; i < 6; i++)
            {
                if (gameController.ActiveTurnPhase.Phase != Phase.PlayCard)
                {
                    Assert.True(UndoManager.SaveUndoFile(gameController.Game));
                    saved.Add(gameController.ActiveTurnPhase);
                }
                TestGame.RunTurnPhase(gameController);
                Assert.True(UndoManager.SaveBeforeUndoFileIfAppropriate(gameController));
            }

            List<UndoManager.UndoFile> files = UndoManager.GetAvailableUndoFiles(gameController.Game).ToList();
            Assert.True(files.Count > saved.Count);
            Assert.Equal(saved.Select(p => p.Phase), files.Where(f => f.Phase != Phase.PlayCard).Select(f => f.Phase));
            UndoManager.UndoFile first = files.First(f => f.Phase != Phase.PlayCard);
            Assert.Same(gameController.Game.FindTurnTaker(saved[0].TurnTaker.Identifier), first.TurnTaker);

            Game restored = GameSerializer.LoadGame(first.Key);
            Assert.Equal(saved[0].TurnTaker.Identifier, restored.ActiveTurnPhase.TurnTaker.Identifier);
            Assert.Equal(saved[0].Phase, restored.ActiveTurnPhase.Phase);
            UndoManager.UpdateContinueAndRemoveFutureUndoFiles(restored, first.Key);
            List<UndoManager.UndoFile> left = UndoManager.GetAvailableUndoFiles(restored).ToList();
            Assert.Equal(files.TakeWhile(f => f.Key != first.Key).Select(f => f.Key).Concat(new[] { first.Key }), left.Select(f => f.Key));
            Assert.Equal(saved[0].Phase, GameSerializer.LoadContinue().ActiveTurnPhase.Phase);
        }

        [Fact]
        public void APromoIsOfferedOnlyOnceAGameHasUnlockedIt()
        {
            GameController gameController = TestGame.Create(Decks, 3);
            gameController.OnGetBooleanFromView += key => PlayerPrefsX.GetBool(key);
            UnlockPromoCardAction unlock = null;
            gameController.OnDidPerformAction += a =>
            {
                unlock = a as UnlockPromoCardAction ?? unlock;
                return TestGame.Nothing();
            };
            TestGame.Run(gameController, gameController.StartGame());
            TurnTakerController bunker = gameController.FindTurnTakerController("Bunker");
            DeckDefinition bunkerDeck = bunker.TurnTaker.DeckDefinition;
            Assert.DoesNotContain(PromoHelper.UnlockedPromosForDeck(bunkerDeck), d => d.PromoIdentifier == "GIBunkerCharacter");
            Assert.Contains(PromoHelper.AvailableVariantsForDeck(bunkerDeck), d => d.PromoIdentifier == "GIBunkerCharacter");

            foreach (string mode in new[] { "UpgradeMode", "TurretMode", "RechargeMode" })
            {
                Card card = bunker.TurnTaker.GetCardByIdentifier(mode);
                TestGame.Run(gameController, gameController.PlayCard(bunker, card));
                // Turret Mode destroys Upgrade Mode as it comes in, and forbids plays until it goes.
                if (mode == "TurretMode")
                {
                    TestGame.Run(gameController, gameController.DestroyCard(gameController.FindCardController(card)));
                }
            }
            // What UIUnlockPromoCardAction does with the engine's unlock.
            Assert.True(PromoHelper.CanUnlockPromoCardNow(unlock.PromoCardToUnlock.Card));
            PlayerPrefsX.SetBool(unlock.PromoCardUnlockedPropertyKey, true);

            Assert.Contains(PromoHelper.UnlockedPromosForDeck(bunkerDeck), d => d.PromoIdentifier == "GIBunkerCharacter");
            Assert.False(PromoHelper.CanUnlockPromoCardNow(unlock.PromoCardToUnlock.Card));
        }
    }
}
