/*
 * Loads a hero's start-of-game texture and then its effects texture, one after the other, into two
 * UI textures. Because Configure is a coroutine, the depth offset is added to both textures only
 * after both loads have finished.
 */
using UnityEngine;
using System.Collections;

namespace Handelabra.Sentinels.View
{
    public class GameIntroHeroCell : MonoBehaviour
    {
        public UITexture HeroTexture;
        public UITexture EffectsTexture;
        public UILabel HeroQuoteLabel;

        public IEnumerator Configure(string deckIdentifier, string characterIdentifier, int depthOffset)
        {
            yield return StartCoroutine(ResourceHelper.LoadHeroStartOfGameTextureAsync(this, HeroTexture, deckIdentifier, characterIdentifier, false));
            yield return StartCoroutine(ResourceHelper.LoadHeroStartOfGameTextureAsync(this, EffectsTexture, deckIdentifier, characterIdentifier, true));
            HeroTexture.depth += depthOffset;
            EffectsTexture.depth += depthOffset;
        }
    }
}
