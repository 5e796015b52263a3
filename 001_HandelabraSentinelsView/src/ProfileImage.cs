/*
 * Defines a profile entry read from JSON: an identifier plus optional unlock requirements, namely
 * a variant, an expansion and lists of account IDs for several online services. IsAllowed combines
 * the variant, expansion and Google Play ID requirements into one yes-or-no answer for the current
 * player. ProfileImage adds nothing to these shared fields.
 */
using Boomlagoon.JSON;
using System.Linq;

namespace Handelabra.Sentinels.View
{
    public class ProfileItem
    {
        public ProfileItem(JSONObject jsonObject)
        {
            Identifier = jsonObject.GetString("id");

            // Each optional key is read only when present, so an absent key leaves its property
            // null and imposes no requirement.
            if (jsonObject.ContainsKey("variant"))
            {
                RequiredVariantIdentifier = jsonObject.GetString("variant");
            }

            if (jsonObject.ContainsKey("expansion"))
            {
                RequiredExpansionIdentifier = jsonObject.GetString("expansion");
            }

            if (jsonObject.ContainsKey("steamIDs"))
            {
                var steamIDs = jsonObject.GetArray("steamIDs");
                // Only each element's string value is kept, copied once here into a plain array.
                RequiredSteamIDs = steamIDs.Select(i => i.Str).ToArray();
            }

            if (jsonObject.ContainsKey("gameCenterIDs"))
            {
                var gameCenterIDs = jsonObject.GetArray("gameCenterIDs");
                RequiredGameCenterIDs = gameCenterIDs.Select(i => i.Str).ToArray();
            }

            if (jsonObject.ContainsKey("gameCircleIDs"))
            {
                var gameCircleIDs = jsonObject.GetArray("gameCircleIDs");
                RequiredGameCircleIDs = gameCircleIDs.Select(i => i.Str).ToArray();
            }

            if (jsonObject.ContainsKey("googlePlayIDs"))
            {
                var googlePlayIDs = jsonObject.GetArray("googlePlayIDs");
                RequiredGooglePlayIDs = googlePlayIDs.Select(i => i.Str).ToArray();
            }
        }

        public string Identifier { get; private set; }
        public string RequiredVariantIdentifier { get; private set; }
        public string RequiredExpansionIdentifier { get; private set; }
        public string[] RequiredSteamIDs { get; private set; }
        public string[] RequiredGameCenterIDs { get; private set; }
        public string[] RequiredGameCircleIDs { get; private set; }
        public string[] RequiredGooglePlayIDs { get; private set; }

        public bool IsAllowed
        {
            get
            {
                // Starts as permitted and ANDs in each requirement that is set, so an item with no
                // expansion, variant or Google Play list is allowed.
                bool allowed = true;
                if (!string.IsNullOrEmpty(RequiredExpansionIdentifier))
                {
                    allowed &= DLCHelper.IsExpansionPurchased(RequiredExpansionIdentifier);
                }

                if (!string.IsNullOrEmpty(RequiredVariantIdentifier))
                {
                    allowed &= PromoHelper.IsPromoUnlocked(RequiredVariantIdentifier, false);
                }

                // A Google Play ID list, even an empty one, blocks the item unless a player name
                // exists and that name's service ID appears in the list.
                if (RequiredGooglePlayIDs != null)
                {
                    bool googlePlayAllowed = false;
                    if (MultiplayerManager.HasPlayerName)
                    {
                        string playerID = MultiplayerManager.GetPlayerServiceID(MultiplayerManager.PlayerName);
                        googlePlayAllowed = RequiredGooglePlayIDs.Contains(playerID);
                    }

                    allowed &= googlePlayAllowed;
                }

                return allowed;
            }
        }
    }

    public class ProfileImage : ProfileItem
    {
        public ProfileImage(JSONObject jsonObject)
            : base(jsonObject)
        {
        }
    }
}
