using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Screen navigation: each screen is a scene, and the controller keeps the stack of scene names
    /// from the root menu up. The root menu scenes carry one, which then lives across scene loads;
    /// the navigation calls make one if there is none. Objects that handle the back button
    /// register here, and only the most recently registered one is told to go back.
    /// </summary>
    public class MenuController : MonoBehaviour
    {
        public static MenuController Instance { get; private set; }

        public string RootViewControllerName { get; private set; }

        private List<string> _viewControllerNames = new List<string>();

        private static List<MonoBehaviour> _backButtonListeners = new List<MonoBehaviour>();

        // One back press is handled by one listener only, even if that listener unregisters and
        // another one asks later in the same frame.
        private static int _backButtonHandledFrame = -1;
        private static MonoBehaviour _backButtonHandledBy;

        private void Awake()
        {
            // A root menu scene brings its own controller each time it loads; the one kept from
            // before wins.
            if (Instance != null && Instance != this)
            {
                Destroy(this);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private static MenuController EnsureInstance()
        {
            if (Instance == null)
            {
                Instance = new GameObject("MenuController").AddComponent<MenuController>();
            }
            return Instance;
        }

        public static void SetRootViewController(string name)
        {
            MenuController controller = EnsureInstance();
            controller.RootViewControllerName = name;
            controller._viewControllerNames.Clear();
            controller._viewControllerNames.Add(name);
        }

        /// <summary>
        /// Pushing a scene that is already on the stack goes back to it, so the stack never holds
        /// a loop such as end game, setup, end game.
        /// </summary>
        public static void PushViewController(string name)
        {
            EnsureInstance().Push(name);
            Application.LoadLevel(name);
        }

        public static void PushViewControllerAdditive(string name)
        {
            EnsureInstance().Push(name);
            Application.LoadLevelAdditive(name);
        }

        public static void PopViewController()
        {
            List<string> names = EnsureInstance()._viewControllerNames;
            if (names.Count > 1)
            {
                names.RemoveAt(names.Count - 1);
                Application.LoadLevel(names[names.Count - 1]);
            }
        }

        public static void PopToRootViewController()
        {
            MenuController controller = EnsureInstance();
            controller._viewControllerNames.Clear();
            controller._viewControllerNames.Add(controller.RootViewControllerName);
            Application.LoadLevel(controller.RootViewControllerName);
        }

        /// <summary>
        /// A scene that is not on the stack is put right above the root.
        /// </summary>
        public static void PopToViewController(string name)
        {
            MenuController controller = EnsureInstance();
            List<string> names = controller._viewControllerNames;
            if (!names.Contains(name) && names.Count > 1)
            {
                names.RemoveRange(1, names.Count - 1);
            }
            controller.Push(name);
            Application.LoadLevel(name);
        }

        private void Push(string name)
        {
            int index = _viewControllerNames.IndexOf(name);
            if (index >= 0)
            {
                _viewControllerNames.RemoveRange(index, _viewControllerNames.Count - index);
            }
            _viewControllerNames.Add(name);
        }

        public static void RegisterForBackButton(MonoBehaviour listener)
        {
            _backButtonListeners.Remove(listener);
            _backButtonListeners.Add(listener);
        }

        public static void UnregisterForBackButton(MonoBehaviour listener)
        {
            _backButtonListeners.Remove(listener);
        }

        /// <summary>
        /// True for the most recently registered listener that still exists, in the frame the back
        /// button is pressed.
        /// </summary>
        public static bool ShouldGoBack(MonoBehaviour listener)
        {
            _backButtonListeners.RemoveAll(l => l == null);
            bool handledThisFrame = _backButtonHandledBy != null && _backButtonHandledFrame == Time.frameCount;
            if (handledThisFrame || _backButtonListeners.Count == 0 || _backButtonListeners[_backButtonListeners.Count - 1] != listener || !AndroidHelper.IsBackButtonPressed())
            {
                return false;
            }
            _backButtonHandledFrame = Time.frameCount;
            _backButtonHandledBy = listener;
            return true;
        }
    }
}
