using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// A popup list for long lists: clicking it opens its items in a scrolling grid, and choosing
    /// one sets value, runs onChange and closes the list.
    /// </summary>
    public class UIScrollablePopupList : MonoBehaviour
    {
        public List<string> items = new List<string>();
        public List<EventDelegate> onChange = new List<EventDelegate>();

        /// <summary>
        /// Holds one entry per item while the list is open; it sits in a scroll view so long lists
        /// can be scrolled.
        /// </summary>
        public UIGrid ItemGrid;

        [System.NonSerialized]
        private string _value;

        public string value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    EventDelegate.Execute(onChange);
                }
            }
        }

        [System.NonSerialized]
        private bool _isOpen;

        void OnClick()
        {
            if (_isOpen)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        private void Open()
        {
            _isOpen = true;
            ItemGrid.gameObject.SetActive(true);
            foreach (string item in items)
            {
                GameObject entry = NGUITools.AddChild(ItemGrid.gameObject);
                entry.name = item;
                UILabel label = entry.AddComponent<UILabel>();
                label.text = item;
                string choice = item;
                UIEventListener.Get(entry).onClick = go => Choose(choice);
            }
            ItemGrid.repositionNow = true;
        }

        private void Choose(string item)
        {
            Close();
            value = item;
        }

        private void Close()
        {
            foreach (Transform child in ItemGrid.GetChildList())
            {
                child.parent = null;
                Destroy(child.gameObject);
            }
            ItemGrid.gameObject.SetActive(false);
            _isOpen = false;
        }
    }
}
