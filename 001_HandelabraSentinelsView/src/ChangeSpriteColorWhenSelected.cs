using System;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Tints this object's sprite while it holds the keyboard focus, since setup cards have no
    /// button to show a hover colour, and puts the colour back when the focus moves on.
    /// </summary>
    public class ChangeSpriteColorWhenSelected : MonoBehaviour
    {
        public KeyboardController KeyboardController;
        public Color SelectedColor = new Color(1f, 0.85f, 0.45f);

        [NonSerialized]
        private UISprite _sprite;

        [NonSerialized]
        private Color _originalColor;

        [NonSerialized]
        private bool _isTinted;

        void Update()
        {
            bool selected = KeyboardController != null && KeyboardController.GameObjectWithKeyboardFocus == gameObject;
            if (selected != _isTinted)
            {
                if (_sprite == null)
                {
                    _sprite = GetComponentInChildren<UISprite>();
                }
                if (_sprite != null)
                {
                    // The colour is taken when the tint starts, so a colour set while unselected
                    // (such as a locked promo's tint) is the one restored.
                    if (selected)
                    {
                        _originalColor = _sprite.color;
                        _sprite.color = SelectedColor;
                    }
                    else
                    {
                        _sprite.color = _originalColor;
                    }
                }
                _isTinted = selected;
            }
        }
    }
}
