/*
 * Finds the first atlas in atlasList that contains a sprite with the given name, logs the match
 * and returns that atlas. When no atlas has the sprite, it logs an error and returns null. If
 * several atlases share a sprite name, list order decides which one wins.
 */
using Handelabra;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UIAtlasManager : MonoBehaviour
	{
        public List<UIAtlas> atlasList;

        public UIAtlas GetAtlasContainingSprite(string spriteName)
        {
            foreach(UIAtlas atlas in this.atlasList)
            {
                if (atlas.GetSprite(spriteName) != null)
                {
                    Debug.Log("Sprite (" + spriteName + ") found in " + atlas.name + "atlas.");
                    return atlas;
                }
            }
            Debug.LogError("No atlas contains sprite: " + spriteName);
            return null;
        }
	}

}
