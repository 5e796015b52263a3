/*
 * Shows up to four icon sprites for a card, taking them from the back or front icon lists and
 * adding the advanced icons when there is no game or the game is advanced.
 */
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Sentinels.View
{
    public class UICardIconArea : MonoBehaviour
    {
        public UISprite[] iconSprites;

        public void UpdateIcons(Card card, bool? overrideFlipped = null)
        {
            ClearCardIcons();
            this.gameObject.SetActive(true);

            List<string> icons = new List<string>(); ;
            // The back icons are used for a flipped character card, or whenever ShouldShowCardBack
            // says so for the override.
            if ((card.IsCharacter && card.IsFlipped) || UICardViewFactory.ShouldShowCardBack(card, overrideFlipped))
            {
                icons.AddRange(card.Definition.FlippedIcons);
                if (card.Owner.Game == null || card.Owner.Game.IsAdvanced)
                {
                    icons.AddRange(card.Definition.FlippedAdvancedIcons);
                }

                // The area is hidden when the back has no icons; each update shows it again
                // first.
                if (icons.Count() == 0)
                {
                    this.gameObject.SetActive(false);
                }
            }
            else
            {
                icons.AddRange(card.Definition.Icons);
                if (card.Owner.Game == null || card.Owner.Game.IsAdvanced)
                {
                    icons.AddRange(card.Definition.AdvancedIcons);
                }
            }

            // Icons past the fourth are dropped, so at most four sprites are assigned.
            if (icons.Count() > 4)
            {
                icons = icons.Take(4).ToList();
            }

            int i = 0;
            foreach (string icon in icons)
            {
                // Sprites past the icon count keep the null name set by ClearCardIcons.
                UISprite sprite = iconSprites.ElementAt(i);
                sprite.spriteName = icon;
                i++;
            }
        }

        /// <summary>
        /// Clears the name of every sprite, so stale icons from an earlier card disappear before
        /// new ones are set.
        /// </summary>
        internal void ClearCardIcons()
        {
            foreach (var sprite in iconSprites)
            {
                sprite.spriteName = null;
            }
        }
    }
}
