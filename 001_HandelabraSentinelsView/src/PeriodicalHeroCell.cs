/*
 * Fills one hero slot of the periodical hero grid with the hero or promo portrait and a background
 * tinted by that card's color.
 */
using UnityEngine;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class PeriodicalHeroCell : MonoBehaviour
    {
        public UISprite HeroSprite;
        public UISprite BackgroundSprite;

        public void ConfigureWithHero(string identifier, string promoIdentifier)
        {
            // The ?? operator binds looser than +, so without a promo the name is identifier plus
            // "Character", for example "XCharacter" for "X".
            string spriteName = promoIdentifier ?? identifier + "Character";

            HeroSprite.spriteName = spriteName;

            DeckDefinition deckDef = DeckDefinitionCache.GetDeckDefinition(identifier);
            CardDefinition carDef = null;

            if (promoIdentifier != null)
            {
                // First throws if no card matches, either for this promo id or for a deck with no
                // character card.
                carDef = deckDef.PromoCardDefinitions.Where(c => c.PromoIdentifier == promoIdentifier).First();
            }
            else
            {
                carDef = deckDef.CardDefinitions.Where(c => c.IsCharacter).First();
            }

            BackgroundSprite.color = HexColor.HexToRGB(carDef.BackgroundColor);
        }
    }
}
