/*
 * A profile entry that, besides the shared item fields, keeps a colour's hex string from the
 * "color" key along with its converted Color.
 */
using Boomlagoon.JSON;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class ProfileColor : ProfileItem
    {
        public ProfileColor(JSONObject jsonObject)
            : base(jsonObject)
        {
            ColorString = jsonObject.GetString("color");
            Color = HexColor.HexToRGB(ColorString);
        }

        public string ColorString { get; private set; }
        public Color Color { get; private set; }
    }
}
