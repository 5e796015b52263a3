/*
 * Shows a card's rating badge. A hero with a complexity value gets a "Complexity" label, and a
 * villain with a difficulty value gets a "Difficulty" label; in both cases the number is colored
 * from Colors and the badge is switched on. When neither applies, the object's active state is
 * left unchanged, while a defined card background color is applied in every case.
 */
using UnityEngine;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.View;


namespace Handelabra.Sentinels.View
{
    public class UIComplexityDifficulty : MonoBehaviour
    {

        public UILabel ComplexityDifficultyLabel;
        public UILabel RatingLabel;

        public Color[] Colors;
        public UISprite BackgroundSprite;

        public void Show(Card card)
        {
            if (card.IsHero && card.Definition.Complexity.HasValue)
            {
                int dificulty = card.Definition.Complexity.Value;

                ComplexityDifficultyLabel.text = "Complexity";
                RatingLabel.text = dificulty + string.Empty;
                // Ratings start at 1, so rating 1 uses Colors[0]; Colors needs an entry for the
                // highest rating in use.
                RatingLabel.color = Colors[dificulty - 1];
                gameObject.SetActive(true);
            }
            else if (card.IsVillain && card.Definition.Difficulty.HasValue)
            {
                int dificulty = card.Definition.Difficulty.Value;

                ComplexityDifficultyLabel.text = "Difficulty";
                RatingLabel.text = dificulty + string.Empty;
                RatingLabel.color = Colors[dificulty - 1];
                gameObject.SetActive(true);
            }

            if (card.Definition.BackgroundColor != null)
            {
                BackgroundSprite.color = HexColor.HexToRGB(card.Definition.BackgroundColor);
            }
        }
    }
}
