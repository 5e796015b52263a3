using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Loads textures and sprite atlases from Resources or from an expansion's asset bundle and
    /// unloads them again, keeping a count of the textures it has loaded that are still in use.
    /// </summary>
    public static class MemoryHelper
    {
        private static Dictionary<Texture, string> _loadedTextures = new Dictionary<Texture, string>();

        private static T Load<T>(string path, ResourceHelper.AssetSource source, AssetBundle bundle) where T : Object
        {
            switch (source)
            {
                case ResourceHelper.AssetSource.Resources:
                    return Resources.Load<T>(path);
                case ResourceHelper.AssetSource.AssetBundle:
                    return bundle != null ? bundle.LoadAsset<T>(path) : null;
                default:
                    return null;
            }
        }

        private static Texture2D LoadTexture2D(string path, ResourceHelper.AssetSource source, AssetBundle bundle)
        {
            Texture2D result = Load<Texture2D>(path, source, bundle);
            if (result != null)
            {
                _loadedTextures[result] = path;
            }
            else
            {
                Debug.LogWarning("Could not load texture: " + path);
            }
            return result;
        }

        /// <summary>
        /// The texture's previous image is unloaded first. Returns false, leaving the texture
        /// empty, when nothing is found at the path.
        /// </summary>
        public static bool LoadTexture(UITexture texture, string path, ResourceHelper.AssetSource source, AssetBundle bundle)
        {
            UnloadTexture(texture);
            texture.mainTexture = LoadTexture2D(path, source, bundle);
            return texture.mainTexture != null;
        }

        public static IEnumerator LoadTextureAsync(UITexture texture, string path, ResourceHelper.AssetSource source, AssetBundle bundle)
        {
            LoadTexture(texture, path, source, bundle);
            yield break;
        }

        /// <summary>
        /// Adds the loaded texture to storedResults, or null when nothing is found at the path.
        /// </summary>
        public static IEnumerator LoadTexture2DAsync(string path, List<Texture2D> storedResults, ResourceHelper.AssetSource source, AssetBundle bundle)
        {
            storedResults.Add(LoadTexture2D(path, source, bundle));
            yield break;
        }

        /// <summary>
        /// An atlas is a prefab carrying a UIAtlas.
        /// </summary>
        public static bool LoadSpriteAtlas(UISprite sprite, string path, ResourceHelper.AssetSource source, AssetBundle bundle)
        {
            GameObject prefab = Load<GameObject>(path, source, bundle);
            UIAtlas atlas = prefab != null ? prefab.GetComponent<UIAtlas>() : null;
            if (atlas == null)
            {
                Debug.LogWarning("Could not load sprite atlas: " + path);
                return false;
            }
            sprite.atlas = atlas;
            return true;
        }

        public static void UnloadTexture(UITexture texture)
        {
            Texture loaded = texture.mainTexture;
            texture.mainTexture = null;
            if (loaded != null && _loadedTextures.Remove(loaded))
            {
                Resources.UnloadAsset(loaded);
            }
        }

        public static void DebugPrintReport()
        {
            Debug.Log("MemoryHelper: " + _loadedTextures.Count + " textures loaded" + (_loadedTextures.Count > 0 ? ": " + string.Join(", ", _loadedTextures.Values.ToArray()) : ""));
        }
    }
}
