/*
 * Extends NGUI key navigation so that movement only goes between items sharing the same keyboard
 * Context. Instances add themselves to the shared navigation list when enabled. Get searches that
 * list for the nearest enabled target in a direction. OnKey turns input buttons into arrow-key
 * directions and raises OnNavigatorFocusRequest for a matching target. Subscribers to this event
 * decide what receives focus. Update keeps HasCameraFocus in line with NGUI's selected object.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UICustomKeyNavigation : UIKeyNavigation
    {
        /// <summary>
        /// Only items whose Context equals this one are treated as reachable neighbours.
        /// </summary>
        public KeyboardContext Context;
        public bool CenterIfNeeded;
    
        protected override void OnEnable()
        {
            // Get iterates this static list, so an item can only be found once it has been
            // enabled.
            UIKeyNavigation.list.Add(this);
        }
        
        /// <summary>
        /// The callback receives the chosen target, the navigator that sent the request and the
        /// arrow key that was used.
        /// </summary>
        public delegate void NavigatorFocusRequestHandler(GameObject go, MonoBehaviour caller, KeyCode direction);
        
        public event NavigatorFocusRequestHandler OnNavigatorFocusRequest;
        
        public bool HasCameraFocus { get; private set; }

        /// <summary>
        /// The buttons are checked in the order left, right, up, down, and only the first one
        /// pressed this frame is handled.
        /// </summary>
        public void OnKey()
        {
            if (Input.GetButtonDown(InputCode.Left.ToString()))
            {
                OnKey(KeyCode.LeftArrow);
            }
            else if (Input.GetButtonDown(InputCode.Right.ToString()))
            {
                OnKey(KeyCode.RightArrow);
            }
            else if (Input.GetButtonDown(InputCode.Up.ToString()))
            {
                OnKey(KeyCode.UpArrow);
            }
            else if (Input.GetButtonDown(InputCode.Down.ToString()))
            {
                OnKey(KeyCode.DownArrow);
            }
        }
        
        protected override void OnKey (KeyCode key)
        {
            if (!NGUITools.GetActive(this)) return;
            
            // Keys other than the four arrows leave this null, so nothing is raised for them.
            GameObject go = null;
            
            switch (key)
            {
                case KeyCode.LeftArrow:
                    go = GetLeft();
                    break;
                case KeyCode.RightArrow:
                    go = GetRight();
                    break;
                case KeyCode.UpArrow:
                    go = GetUp();
                    break;
                case KeyCode.DownArrow:
                    go = GetDown();
                    break;
            }
            
            if (OnNavigatorFocusRequest != null)
            {
                // The event fires only when there are subscribers and the target is a custom
                // navigator in the same Context.
                if (go != null &&
                    go.GetComponent<UICustomKeyNavigation>() != null && 
                    go.GetComponent<UICustomKeyNavigation>().Context == Context)
                {
                    OnNavigatorFocusRequest(go, this, key);
                }
            }
        }

        private void Update()
        {
            // Compared every frame, so the flag can trail a selection change by up to one frame.
            if (HasCameraFocus && UICamera.selectedObject != this.gameObject)
            {
                HasCameraFocus = false;
            }
            
            if (!HasCameraFocus && UICamera.selectedObject == this.gameObject)
            {
                HasCameraFocus = true;
            }
        }

        protected override GameObject Get (Vector3 myDir, bool horizontal)
        {
            Transform t = transform;
            // Turns the local search direction into world space so that it can be compared with
            // world-space offsets between item centres.
            myDir = t.TransformDirection(myDir);
            Vector3 myCenter = GetCenter(gameObject);
    
            float min = float.MaxValue;
            GameObject go = null;
            
            for (int i = 0; i < UIKeyNavigation.list.size; i++)
            {
                if (UIKeyNavigation.list[i] is UICustomKeyNavigation) 
                {
                    UICustomKeyNavigation cust = ((UICustomKeyNavigation)UIKeyNavigation.list[i]);
                    // Ignore self
                    if (cust == this)
                        continue;
                    
                    // Ignore buttons if they are not enabled
                    UIButton btn = cust.GetComponent<UIButton>();
                    // Items without a UIButton are still considered, and only disabled buttons are
                    // skipped.
                    if (btn != null && !btn.enabled)
                        continue;
                        
                    if (cust.Context != Context)
                        continue;
                    
                    // Figure out the direction from the current item to the target
                    Vector3 dir = GetCenter(cust.gameObject) - myCenter;
                    
                    // Ignore items sufficiently far enough away as determined using the dot product
                    float dot = Vector3.Dot(myDir, dir.normalized);
                    // A dot product of at least 0.707 keeps candidates within about 45 degrees of
                    // the search direction.
                    if (dot < 0.707f) continue;

                    // Transform the difference into the local coordinates
                    dir = t.InverseTransformDirection(dir);

                    // Doubling the off-axis component penalises sideways offset, so a target at
                    // (12, 0) scores 144 while one at (10, 3) becomes (10, 6) and scores 136.
                    if (horizontal)
                    {
                        dir.y *= 2f;
                    }
                    else
                    {
                        dir.x *= 2f;
                    }

                    float mag = dir.sqrMagnitude;
                    
                    // Reject items farther away than what we've already found
                    if (mag > min) continue;

                    go = cust.gameObject;
                    min = mag;
                }
            }
            // Returns null when no candidate passes the filters.
            return go;
        }
    }
}
