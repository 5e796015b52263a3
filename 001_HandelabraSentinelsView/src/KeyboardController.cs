/*
 * Keeps track of which UI object has keyboard or controller focus and which keyboard context is
 * active, through one static instance that subclasses drive from their own per-frame code. On each
 * frame with a key press, Update sorts the context switchers by Depth, deepest first, and applies
 * the first active one, or falls back to DefaultContext. It also toggles the override for the
 * keyboard hint policy. SetFocus moves focus only to objects whose navigation component matches
 * the current Context, and it can scroll a scroll view through a center-on-child component. The
 * tab helpers store and restore focus for each tab view, and hint visibility comes from comparing
 * the override or global policy with each binding's ShowHintPolicy.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Handelabra.Sentinels.View
{
    public abstract class KeyboardController : MonoBehaviour
    {
        /// <summary>
        /// Context that Update restores, with an empty Subcontext, when no switcher is active.
        /// </summary>
        public KeyboardContext DefaultContext;
        public KeyboardContext Context;
        public string Subcontext;
        /// <summary>
        /// Update only switches contexts when this list is non-null, but AddKeyboardContextSwitcher
        /// requires it to be non-null.
        /// </summary>
        public List<KeyboardContextSwitcher> KeyboardContextSwitchers;
        public List<UICustomKeyBinding> CustomKeyBindings;
        /// <summary>
        /// Its ToString() is passed to Input.GetButtonDown, so it must name a button set up in
        /// Unity's input settings.
        /// </summary>
        public InputCode ToggleKeyboardHintPolicyOverrideButton = InputCode.ToggleKeyboardHintPolicyOverride;
        /// <summary>
        /// When null, the global policy from GameConstants applies. When set, its integer value is
        /// compared with each binding's ShowHintPolicy. The toggle in Update sets it to 2.
        /// </summary>
        public int? OverrideKeyboardHintPolicy;
        
        [NonSerialized]
        private Dictionary<GameObject, GameObject> PreviouslySelectedItemForTab = new Dictionary<GameObject, GameObject>();
        /// <summary>
        /// Each successful SetFocus appends the item that held focus before it, which may be null.
        /// Nothing in this class removes entries.
        /// </summary>
        public List<GameObject> NavigationHistory = new List<GameObject>();

        protected KeyboardController() 
        {

        }
        
        /// <summary>
        /// Set by SetFocus and cleared by SetToNoFocus. It can drift from UICamera.selectedObject,
        /// which AssureNavigationItemHasFocus reconciles.
        /// </summary>
        public GameObject GameObjectWithKeyboardFocus { get; protected set; }

        /// <summary>
        /// Updated by ListenForControllerType and read by StealFocusOnHover.
        /// </summary>
        public ControllerType MostRecentlyUsedControllerType { get; protected set; }

        private static KeyboardController _instance;
        /// <summary>
        /// Whichever instance last ran Awake or AssumeInstance is the one returned here.
        /// </summary>
        public static KeyboardController Instance { get { return _instance; } }

        private void OnDestroy()
        {
            // Clears the static only when it still points at this object, so destroying an older
            // controller leaves a newer one in place.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        protected void AssumeInstance()
        {
            _instance = this;
            // Enabling the component lets a disabled controller that takes over start receiving
            // Update calls.
            enabled = true;
        }

        private void Awake()
        {
            AssumeInstance();
        }
        private void Update()
        {
            // Runs only on frames with a key press while custom key bindings are globally enabled.
            if (Input.anyKeyDown && UICustomKeyBinding.GlobalEnabled)
            {
                if(KeyboardContextSwitchers != null)
                {
                    bool switchDone = false;

                    var sortedSwitchers = KeyboardContextSwitchers.OrderByDescending(s => s.Depth);

                    // The first active switcher in descending Depth wins. For example, with depths
                    // 3 (inactive), 2 (active) and 1 (active), the depth 2 switcher is applied and
                    // the loop stops.
                    for (int i = 0; i < sortedSwitchers.Count() && !switchDone; i++)
                    {
                        var switcher = sortedSwitchers.ElementAt(i);

                        if (switcher.IsActiveContext())
                        {
                            // SetContext is only called when something differs, which avoids
                            // logging on every key press.
                            if (switcher.Context != Context || switcher.Subcontext != Subcontext)
                            {
                                SetContext(switcher.Context, switcher.Subcontext);
                            }
                                
                            switchDone = true;
                        }
                    }

                    if(!switchDone)
                    {
                        // SetContext's default subcontext is null, which is not string.Empty, so a
                        // context set without a subcontext is reset here once no switcher is
                        // active.
                        if(Context != DefaultContext || Subcontext != string.Empty)
                        {
                            SetContext(DefaultContext, string.Empty);
                        }
                    }
                }

                // Flips the override between null and 2. Hints are then refreshed at once so each
                // binding re-evaluates ShouldShowKeyboardHint.
                if(Input.GetButtonDown(ToggleKeyboardHintPolicyOverrideButton.ToString()))
                {
                    if(OverrideKeyboardHintPolicy.HasValue)
                    {
                        OverrideKeyboardHintPolicy = null;
                    }
                    else
                    {
                        OverrideKeyboardHintPolicy = 2;
                    }

                    UpdateKeyboardHints();
                }
            }
        }

        /// <summary>
        /// Focus moves only when the target has a UICustomKeyNavigation in the current Context;
        /// otherwise focus stays where it is. Centering is only considered when a navigation
        /// component called this and the target is flagged CenterIfNeeded. It also needs a parent
        /// scroll view that contains a grid or table. direction tells the centering check which
        /// edge to test.
        /// </summary>
        public virtual void SetFocus(GameObject gameObject, MonoBehaviour caller, KeyCode direction = KeyCode.None)
        {
            if (gameObject != null)
            {
                UICustomKeyNavigation nav = gameObject.GetComponent<UICustomKeyNavigation>();
                if (nav != null && nav.Context == Context)
                {
                    // The order matters: the old item is recorded and deselected before the new
                    // one gets its select and hover notifications and becomes
                    // GameObjectWithKeyboardFocus.
                    NavigationHistory.Add(GameObjectWithKeyboardFocus);
                    RemoveFocusFromCurrentItem();
                    UICamera.currentScheme = UICamera.ControlScheme.Controller;
                    UICamera.selectedObject = gameObject;
                    UICamera.Notify(gameObject, "OnSelect", true);
                    UICamera.Notify(gameObject, "OnHover", true);
                    GameObjectWithKeyboardFocus = gameObject;
                }

                if (nav != null && nav.CenterIfNeeded && caller is UICustomKeyNavigation)
                {
                    UIScrollView scroller = gameObject.GetComponentInParent<UIScrollView>();
                    if (scroller != null)
                    {
                        UITable table = scroller.gameObject.GetComponentInChildren<UITable>();
                        UIGrid grid = scroller.gameObject.GetComponentInChildren<UIGrid>();
                        if (grid != null || table != null)
                        {
                            // CenterOnFocusedItemIfNeeded works on GameObjectWithKeyboardFocus,
                            // which is gameObject only if the context check above moved focus.
                            CenterOnFocusedItemIfNeeded(scroller, grid, table, direction);
                        }
                    }
                }
            }
        }

        private void RemoveFocusFromCurrentItem()
        {
            UICamera.Notify(GameObjectWithKeyboardFocus, "OnHover", false);
            UICamera.Notify(GameObjectWithKeyboardFocus, "OnSelect", false);
            // Resets the old item's sprite to the button's default colour after the hover and
            // select notifications are cleared.
            MakeCorrectColor(GameObjectWithKeyboardFocus, true, false);
        }

        /// <summary>
        /// This recolours the sprite under the given item. Disabled buttons keep their own colour.
        /// </summary>
        private void MakeCorrectColor(GameObject go, bool defaultColor, bool hoverColor)
        {
            // Passing both flags false changes nothing. When hoverColor is true, the hover colour
            // is used even if defaultColor is also true.
            if (go != null)
            {
                UISprite sprite = go.GetComponentInChildren<UISprite>();
                UIButton button = go.GetComponentInChildren<UIButton>();

                if (sprite != null && button != null && button.state != UIButtonColor.State.Disabled)
                {
                    if (defaultColor || hoverColor)
                    {
                        Color col = button.defaultColor;
                        if (hoverColor)
                        {
                            col = button.hover;
                        }
                        TweenColor tween = go.GetComponentInChildren<TweenColor>();
                        // A running TweenColor heading to a different colour is stopped so it
                        // cannot overwrite the colour set directly on the next line.
                        if (tween != null && tween.enabled && tween.to != col)
                        {
                            tween.enabled = false;
                        }
                        sprite.color = col;
                    }
                }
            }
        }

        /// <summary>
        /// Hooked up by MakeNavigatable. Only hover-enter while the mouse was the most recent
        /// device moves focus, and since the caller is this controller, no centering happens.
        /// </summary>
        private void StealFocusOnHover(GameObject go, bool hover)
        {
            if (MostRecentlyUsedControllerType == ControllerType.Mouse && hover)
            {
                SetFocus(go);
            }
        }

        /// <summary>
        /// Any direction left out is set to null, so calling this with only go clears all four
        /// overrides.
        /// </summary>
        public void SetNavigationOverrides(GameObject go, GameObject left = null, GameObject right = null, GameObject up = null, GameObject down = null)
        {
            UICustomKeyNavigation nav = go.GetComponent<UICustomKeyNavigation>();
            if (nav != null)
            {
                nav.onLeft = left;
                nav.onRight = right;
                nav.onUp = up;
                nav.onDown = down;
            }
        }

        /// <summary>
        /// Passes this controller as caller, so SetFocus never tries centering for these calls.
        /// </summary>
        protected void SetFocus(GameObject go)
        {
            SetFocus(go, this);
        }

        /// <summary>
        /// Checks each object's own activeSelf flag, not whether it is active in the hierarchy.
        /// Elements must be non-null. The first active object is returned even if SetFocus declined
        /// it because its context differs.
        /// </summary>
        public GameObject SetFocusToFirstAvailable(params GameObject[] gameObjects)
        {
            foreach(var go in gameObjects)
            {
                if(go.activeSelf)
                {
                    SetFocus(go);
                    return go;
                }
            }

            return null;
        }

        public void SetContext(KeyboardContext context, string subcontext = null)
        {
            Debug.Log("Setting context to: " + context);
            Context = context;
            Subcontext = subcontext;
        }

        /// <summary>
        /// The search includes inactive children and may return go itself, since it takes the first
        /// navigation component in hierarchy order.
        /// </summary>
        public void FocusOnFirstItem(GameObject go)
        {
            UICustomKeyNavigation nav = go.GetComponentsInChildren<UICustomKeyNavigation>(true).FirstOrDefault();
            if(nav != null)
            {
                SetFocus(nav.gameObject);
            }
        }

        /// <summary>
        /// Clears both selections without sending deselect or unhover notifications and without
        /// recolouring.
        /// </summary>
        public void SetToNoFocus()
        {
            UICamera.selectedObject = null;
            GameObjectWithKeyboardFocus = null;
        }

        /// <summary>
        /// On a key press, if UICamera's selection moved to nothing or to an object without
        /// navigation while the focused item has navigation, OnKey is sent to the focused item and
        /// focus is reapplied. A selection on another navigable item is left alone.
        /// </summary>
        protected void AssureNavigationItemHasFocus()
        {
            if (Input.anyKeyDown)
            {
                if (GameObjectWithKeyboardFocus != UICamera.selectedObject)
                {
                    UICustomKeyNavigation selectedNav = UICamera.selectedObject != null ? UICamera.selectedObject.GetComponent<UICustomKeyNavigation>() : null;
                    UICustomKeyNavigation guiNav = GameObjectWithKeyboardFocus != null ? GameObjectWithKeyboardFocus.GetComponent<UICustomKeyNavigation>() : null;

                    if (selectedNav == null && guiNav != null)
                    {
                        guiNav.OnKey();
                        SetFocus(GameObjectWithKeyboardFocus);
                    }
                }
            }
        }

        /// <summary>
        /// Resets each object to its button's default colour. Disabled buttons are skipped by
        /// MakeCorrectColor.
        /// </summary>
        protected void AssureNotSelected(IEnumerable<GameObject> gos)
        {
            foreach (GameObject go in gos)
            {
                MakeCorrectColor(go, true, false);
            }           
        }

        protected void AssureFocusedItemIsCorrectColor()
        {
            MakeCorrectColor(GameObjectWithKeyboardFocus, false, true);
        }

        /// <summary>
        /// Clicks only when the focused object itself, not a child, has a UIButton.
        /// </summary>
        protected void OnConfirmButtonClickOnItem()
        {
            if (Input.GetButtonDown(InputCode.Confirm.ToString()))
            {
                if (GameObjectWithKeyboardFocus != null)
                {
                    var button = GameObjectWithKeyboardFocus.GetComponent<UIButton>();
                    if (button != null)
                    {
                        UICamera.Notify(GameObjectWithKeyboardFocus, "OnClick", null);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the focused item has a UICenterOnChild, which MakeNavigatable adds
        /// when centerIfNeeded is set. A grid's children are used in preference to a table's.
        /// </summary>
        protected void CenterOnFocusedItemIfNeeded(UIScrollView scroller, UIGrid grid, UITable table, KeyCode direction)
        {
            UICenterOnChild center = GameObjectWithKeyboardFocus.GetComponent<UICenterOnChild>();
            if (scroller != null && center != null)
            {
                if(grid != null || table != null) {
                    List<Transform> childList = null;

                    if (grid != null)
                    {
                        childList = grid.GetChildList();
                    }
                    else if (table != null)
                    {
                        childList = table.GetChildList();
                    }

                    if(childList != null)
                    {
                        Transform firstItem = childList.FirstOrDefault();                
                        Transform lastItem = childList.LastOrDefault();

                        if(firstItem != null && lastItem != null)
                        {
                            // World positions are read, and the edge tests treat 0 as the screen
                            // centre.
                            float posX = GameObjectWithKeyboardFocus.transform.position.x;
                            float posY = GameObjectWithKeyboardFocus.transform.position.y;

                            // determine if the item will be off screen on wither end, and if the player is trying to move in that direction
                            bool isOutOfBoundsOnRightSide = GameObjectWithKeyboardFocus != lastItem && posX > 0 && IsOffscreenHorizontally(lastItem.gameObject) && direction == KeyCode.RightArrow;
                            bool isOutOfBoundsOnLeftSide = GameObjectWithKeyboardFocus != firstItem && posX < 0 && IsOffscreenHorizontally(firstItem.gameObject) && direction == KeyCode.LeftArrow;

                            bool isOutOfBoundsOnBottomSide = GameObjectWithKeyboardFocus != lastItem && posY < 0 && IsOffscreenVertically(lastItem.gameObject) && direction == KeyCode.DownArrow;
                            bool isOutOfBoundsOnTopSide = GameObjectWithKeyboardFocus != firstItem && posY > 0 && IsOffscreenVertically(firstItem.gameObject) && direction == KeyCode.UpArrow;

                            // For example, moving right with the focused item at x 0.4 while the
                            // last item lies past the right edge enables centering. Moving left in
                            // the same layout does not.
                            if ( (isOutOfBoundsOnRightSide || isOutOfBoundsOnLeftSide || isOutOfBoundsOnBottomSide || isOutOfBoundsOnTopSide) )
                            {
                                // The handler is attached only while onCenter is empty, so
                                // repeated calls do not stack handlers. It turns the component off
                                // after centering, so it only recenters when asked again.
                                if (center.onCenter == null)
                                {
                                    center.onCenter += delegate (GameObject item)
                                    {
                                        center.enabled = false;
                                    };
                                }

                                center.enabled = true;                              
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new UICustomKeyNavigation on each call. Its focus requests go to overrideHandler
        /// when one is given, and to SetFocus otherwise.
        /// </summary>
        protected void MakeNavigatable(GameObject go, KeyboardContext context, bool centerIfNeeded = false, bool stealFocusOnHover = false, UICustomKeyNavigation.NavigatorFocusRequestHandler overrideHandler = null, UIEventListener.BoolDelegate onFocus = null)
        {
            var nav = go.AddComponent<UICustomKeyNavigation>();
            if(overrideHandler != null)
            {
                nav.OnNavigatorFocusRequest += overrideHandler;
            }
            else
            {
                nav.OnNavigatorFocusRequest += SetFocus;
            }
            if (onFocus != null)
            {
                UIEventListener.Get(go).onSelect += onFocus;
            }
            
            if (stealFocusOnHover)
            {
                UIEventListener.Get(go).onHover += StealFocusOnHover;
            }
            
            nav.Context = context;
            // The UICenterOnChild starts disabled; CenterOnFocusedItemIfNeeded enables it only
            // when the focused item would go off screen.
            if (centerIfNeeded)
            {
                nav.CenterIfNeeded = centerIfNeeded;
                var center = nav.gameObject.AddComponent<UICenterOnChild>();
                center.enabled = false;
            }
        }

        /// <summary>
        /// Looks at the first navigation component and the first key binding in go or its children.
        /// Either one matching the context is enough.
        /// </summary>
        protected bool IsInContext(GameObject go, KeyboardContext context)
        {
            UICustomKeyNavigation nav = go.GetComponentInChildren<UICustomKeyNavigation>();
            if (nav != null && nav.Context == context)
            {
                return true;
            }

            UICustomKeyBinding binding = go.GetComponentInChildren<UICustomKeyBinding>();
            if(binding != null && binding.IsInContext(context))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Meant to be polled every frame. The current tab's focus is saved before switching and
        /// restored afterwards, and pressing both buttons in one frame performs both switches.
        /// </summary>
        public void ListenForTabs(UITabController tabController)
        {
            if (Input.GetButtonDown(InputCode.NextTab.ToString()))
            {
                StoreTabSelectedItem(tabController);
                tabController.SelectNextTab(0);    
                LoadTabSelectedItem(tabController);
            }

            if (Input.GetButtonDown(InputCode.PreviousTab.ToString()))
            {
                StoreTabSelectedItem(tabController);
                tabController.SelectPreviousTab();
                LoadTabSelectedItem(tabController);
            }
        }

        public void StoreTabSelectedItem(UITabController tabController)
        {
            if (tabController != null)
            {
                // SelectedTabIndex must be a valid index into TabViews.
                GameObject selectedView = tabController.TabViews[tabController.SelectedTabIndex];
                if (selectedView != null)
                {
                    // Focus outside the current tab view is not recorded, so any earlier memory
                    // for that view is kept.
                    if (GameObjectWithKeyboardFocus != null && GameObjectWithKeyboardFocus.transform.IsChildOf(selectedView.transform))
                    {
                        if (!PreviouslySelectedItemForTab.ContainsKey(selectedView))
                        {
                            PreviouslySelectedItemForTab.Add(selectedView, null);
                        }
                        PreviouslySelectedItemForTab[selectedView] = GameObjectWithKeyboardFocus;
                    }
                }
            }
        }

        public void LoadTabSelectedItem(UITabController tabController)
        {
            // Unity's implicit bool conversion is also false for a destroyed controller.
            if (tabController)
            {
                GameObject selectedView = tabController.TabViews[tabController.SelectedTabIndex];
                if (selectedView != null)
                {
                    if (PreviouslySelectedItemForTab.ContainsKey(selectedView))
                    {
                        // The restored item goes through SetFocus, so it is ignored if its context
                        // no longer matches; the saved entry is not cleared either way.
                        SetFocus(PreviouslySelectedItemForTab[selectedView]);
                    }
                    else
                    {
                        UICustomKeyNavigation nav = selectedView.GetComponentInChildren<UICustomKeyNavigation>();
                        if (nav != null)
                        {
                            SetFocus(nav.gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Objects without a UIWidget are never reported off screen. Otherwise world y outside -1
        /// to 1 counts; for example, y 1.2 is off screen.
        /// </summary>
        private bool IsOffscreenVertically(GameObject go) {
            var widget = go.GetComponent<UIWidget>();
            if(widget != null)
            {
                var edge = 1f;

                var center = go.transform.position.y;
                return center < -edge || center > edge;
            }

            return false;
        }

        private bool IsOffscreenHorizontally(GameObject go)
        {
            var widget = go.GetComponent<UIWidget>();
            if(widget != null)
            {
                // The edge is the aspect ratio, for example about 1.78 at 1920 by 1080. For a
                // 200-pixel widget, 200/1920 ≈ 0.104 is added to x. An item at x 1.7 reaches
                // 1.804, which is past 1.78 and so off screen. The left test uses only the centre.
                var edge = (float)Screen.width/(float)Screen.height;
                var center = go.transform.position.x;
                var halfBoundsWidth = (((float)widget.width) / (float)Screen.width);
                var right = (go.transform.position.x + halfBoundsWidth);
                return center < -edge || right > edge;               
            }

            return false;
        }

        /// <summary>
        /// Mouse movement, scrolling or any of buttons 0 to 3 take precedence over a key press in
        /// the same frame.
        /// </summary>
        protected void ListenForControllerType()
        {
            if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0 ||
            Input.GetAxis("Mouse ScrollWheel") != 0 ||
            Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) ||
            Input.GetMouseButtonDown(2) || Input.GetMouseButtonDown(3))
            {
                MostRecentlyUsedControllerType = ControllerType.Mouse;
            }
            else if (Input.anyKeyDown)
            {
                MostRecentlyUsedControllerType = ControllerType.Keyboard;
            }
        }

        public void AddKeyboardContextSwitcher(KeyboardContextSwitcher switcher)
        {
            // The list must already exist here; there is no null check.
            KeyboardContextSwitchers.Add(switcher);
        }

        public void RemoveKeyboardContextSwitcher(KeyboardContextSwitcher switcher)
        {
            if(KeyboardContextSwitchers.Contains(switcher))
            {
                KeyboardContextSwitchers.Remove(switcher);
            }
        }

        public void AddKeyBindingIfMissing(UICustomKeyBinding keybinding)
        {
            // A null list makes this a no-op, and a binding already in the list is not added
            // twice.
            if(CustomKeyBindings != null && !CustomKeyBindings.Contains(keybinding))
            {
                CustomKeyBindings.Add(keybinding);
            }
        }

        public void RemoveKeyBinding(UICustomKeyBinding keybinding)
        {
            if(CustomKeyBindings != null && CustomKeyBindings.Contains(keybinding))
            {
                CustomKeyBindings.Remove(keybinding);
            }
        }

        /// <summary>
        /// CustomKeyBindings must be non-null here, even though the add and remove methods allow a
        /// null list.
        /// </summary>
        public void UpdateKeyboardHints()
        {
            foreach(var binding in CustomKeyBindings)
            {
                binding.UpdateKeyboardHintVisibility();
            }
        }

        /// <summary>
        /// Higher policy numbers show more hints. For example, with the override at 2, a binding
        /// with policy 1 is shown and one with policy 3 is hidden. Without an override, the global
        /// policy is compared the same way.
        /// </summary>
        public bool ShouldShowKeyboardHint(UICustomKeyBinding binding)
        {
            if(OverrideKeyboardHintPolicy.HasValue)
            {
                if(OverrideKeyboardHintPolicy.Value >= (int)binding.ShowHintPolicy)
                {
                    return true;
                }
            }
            else if((int)GameConstants.GetKeyboardHintPolicy() >= (int)binding.ShowHintPolicy)
            {
                return true;
            }

            return false;
        }
    }
}
