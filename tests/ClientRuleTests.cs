/*
 * Checks MenuController navigation by running one UnityRuntime frame after each push, pop or
 * pop-to-root, then reading the loaded level name. Every scene build request is recorded in order
 * through the SceneBuilder hook. The constructor and Dispose both reset UnityRuntime, so neither
 * the hook nor navigation state carries over between tests.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.View;
using UnityEngine;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// The client's own rules, through its classes on the Unity stand-in: screen navigation.
    /// </summary>
    public class ClientRuleTests : System.IDisposable
    {
        /// <summary>
        /// Scene names in the order UnityRuntime asked to build them; the test compares this
        /// against the whole expected sequence at its end.
        /// </summary>
        private readonly List<string> _builtScenes = new List<string>();

        public ClientRuleTests()
        {
            UnityRuntime.Reset();
            // Records each requested scene and reports the build as succeeded by returning true.
            UnityRuntime.SceneBuilder = name => { _builtScenes.Add(name); return true; };
        }

        public void Dispose()
        {
            UnityRuntime.Reset();
            // Clears the hook so this instance's list stops receiving scene names once the test is
            // done.
            UnityRuntime.SceneBuilder = null;
        }

        private string Navigate(System.Action navigation)
        {
            navigation();
            // One frame of 0.1 seconds runs after the navigation, so the returned name is the
            // level loaded once that frame has run.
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
            // Trace: the stack is MainMenu, SetupGame, EndGame; pushing SetupGame returns to it,
            // leaving MainMenu, SetupGame, so this pop lands on MainMenu.
            Assert.Equal("MainMenu", Navigate(MenuController.PopViewController));
            Navigate(() => MenuController.PushViewController("SetupGame"));
            Navigate(() => MenuController.PushViewController("Loading"));
            Assert.Equal("MainMenu", Navigate(MenuController.PopToRootViewController));
            // Nine navigations give nine names, one per push, pop, return or pop-to-root; setting
            // the root at the start adds no entry.
            Assert.Equal(new[] { "SetupGame", "Loading", "SetupGame", "EndGame", "SetupGame", "MainMenu", "SetupGame", "Loading", "MainMenu" }, _builtScenes);
        }
    }
}
