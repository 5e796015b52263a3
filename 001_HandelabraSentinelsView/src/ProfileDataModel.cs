/*
 * Builds lists of selectable profile images and colours from one JSON document, and lets callers
 * step forward or backward through either list from a current choice, wrapping at the ends.
 * Parsing happens once in the constructor, and the two lookup methods only read the resulting
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;
using System;

namespace Handelabra.Sentinels.View
{
    public class ProfileDataModel
    {
        [NonSerialized]
        private List<ProfileImage> _images;
        [NonSerialized]
        private List<ProfileColor> _colors;

        public ProfileDataModel(string jsonText)
        {
            // Any parse or conversion failure is logged and swallowed, which leaves null any list
            // not yet assigned when it occurred.
            try
            {
                var profileJSON = JSONObject.Parse(jsonText);
                var imagesArray = profileJSON.GetArray("images");
                _images = imagesArray.Select(i => new ProfileImage(i.Obj)).ToList();

                var colorsArray = profileJSON.GetArray("colors");
                _colors = colorsArray.Select(i => new ProfileColor(i.Obj)).ToList();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public IEnumerable<ProfileImage> Images
        {
            get { return _images; }
        }

        public IEnumerable<ProfileColor> Colors
        {
            get { return _colors; }
        }

        public ProfileImage GetRelativeImage(string identifier, int relativeIndex)
        {
            var image = Images.FirstOrDefault(i => i.Identifier == identifier);
            if (image != null)
            {
                // Moves by relativeIndex from the matched position, and a result just past either
                // end wraps: with three images, index 0 plus -1 becomes 2, and index 2 plus +1
                // becomes 0.
                int newIndex = Images.IndexOf(image).Value + relativeIndex;

                if (newIndex < 0)
                {
                    newIndex = Images.Count() - 1;
                }
                else if (newIndex >= Images.Count())
                {
                    newIndex = 0;
                }

                return Images.ElementAt(newIndex);
            }
            else
            {
                // An identifier that is not in the list selects the first image.
                return Images.First();
            }
        }

        public ProfileColor GetRelativeColor(string hexColor, int relativeIndex)
        {
            var color = Colors.FirstOrDefault(c => c.ColorString == hexColor);
            if (color != null)
            {
                int newIndex = Colors.IndexOf(color).Value + relativeIndex;

                if (newIndex < 0)
                {
                    newIndex = Colors.Count() - 1;
                }
                else if (newIndex >= Colors.Count())
                {
                    newIndex = 0;
                }

                return Colors.ElementAt(newIndex);
            }
            else
            {
                // Colours are matched by exact hex string, so the same value in another letter
                // case counts as not found and yields the first colour.
                return Colors.First();
            }
        }
    }
}
