/*
 * Builds relative asset paths from game model identifiers and loads textures, sprite atlases, text
 * and audio either from Unity Resources or from per-expansion asset bundles. Most loaders build a
 * path with a PathFor helper and pass it, with the deck's expansion identifier, to LoadTexture or
 * a sibling, which calls GetFinalAssetPath to choose the source and then LoadAssetBundle when a
 * bundle is needed. Opened bundles are kept in a static dictionary, and nothing in this class
 * removes them. Textures and atlases are handed to MemoryHelper, and the async variants run as
 * nested coroutines on a caller-supplied MonoBehaviour.
 */
using System;
using UnityEngine;
using System.IO;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.View
{
    public class ResourceHelper
    {
        #region Enums

        /// <summary>
        /// Tells MemoryHelper and the switch statements below which loading API to use for a
        /// resolved path.
        /// </summary>
        public enum AssetSource
        {
            Resources,
            Editor,
            AssetBundle
        }

        #endregion

        /// <summary>
        /// Appended to a path name when isEffects is true, e.g. a hero start-of-game cutout for
        /// "Foo" becomes "Cutouts/StartOfGame/Heroes/FooStartOfGameEffects". The field is public,
        /// static and writable, so changing it changes every effects path built afterwards.
        /// </summary>
        public static string EffectsTextureSuffix = "Effects";

        /// <summary>
        /// Keyed by expansion identifier. An entry is added only after a bundle opens successfully,
        /// so a failed open is tried again on the next call.
        /// </summary>
        private static Dictionary<string, AssetBundle> AssetBundles = new Dictionary<string, AssetBundle>();

        #region Loading Textures
        /// <summary>
        /// The promo identifier, when present, replaces the card identifier, and "Back" is added
        /// for the flipped side, e.g. card "Foo" in deck "Bar", flipped, gives
        /// "LargeCardTextures/Bar/FooBack". When overrideFlipped has a value it replaces
        /// card.IsFlipped outright.
        /// </summary>
        public static bool LoadFullCardTexture( UITexture texture, Card card, bool? overrideFlipped )
        {
            //bool? overrideFlipped is used when initializing the Kernel encounter's banner card, since that banner card's model Card's card IsFlipped is actually set to true for some reason
            string identifier = card.Definition.PromoIdentifier ?? card.Identifier;
            bool isFlipped = card.IsFlipped;
            if( overrideFlipped.HasValue )
            {
                isFlipped = overrideFlipped.Value;
            }
            if( isFlipped )
            {
                identifier += "Back";
            }

            string deckIdentifier = card.ParentDeck.Identifier;
            string filePath = string.Format( "LargeCardTextures/{0}/{1}", deckIdentifier, identifier );
            return LoadTexture( texture, filePath, card.ParentDeck.ExpansionIdentifier );
        }

        public static bool LoadFullCardDeckBackTexture( UITexture texture, Card card )
        {
            string deckIdentifier = card.ParentDeck.Identifier;
            // The deck identifier fills both slots, so deck "Bar" gives
            // "LargeCardTextures/Bar/BarDeckBack".
            string filePath = string.Format( "LargeCardTextures/{0}/{0}DeckBack", deckIdentifier );
            return LoadTexture( texture, filePath, card.ParentDeck.ExpansionIdentifier );
        }

        /// <summary>
        /// Uses the live card, so its flipped state and, for heroes, its damaged state are part of
        /// the path chosen by PathForCutoutTexture.
        /// </summary>
        public static bool LoadCutoutTexture( UITexture texture, Card characterCard, DeckDefinition.DeckKind turnKind, bool isEffects = false )
        {
            string path = PathForCutoutTexture( characterCard, turnKind, isEffects );
            return LoadTexture( texture, path, characterCard.ParentDeck.ExpansionIdentifier );
        }

        public static bool LoadCutoutTexture( UITexture texture, CardDefinition cardDefinition, DeckDefinition deckDefinition, DeckDefinition.DeckKind turnKind, bool isEffects = false )
        {
            string path;
            bool _isEffects = isEffects;
            // Definition-only overload: isFlipped and isDamaged are passed as false, so this
            // always resolves the plain, undamaged art, and the expansion comes from
            // deckDefinition.
            path = PathForCutoutTexture( cardDefinition, deckDefinition, turnKind, false, false, _isEffects );
            return LoadTexture( texture, path, deckDefinition.ExpansionIdentifier );
        }

        /// <summary>
        /// The runner hosts the nested coroutines, so it has to stay alive until loading finishes;
        /// this coroutine yields until LoadTextureAsync completes.
        /// </summary>
        public static IEnumerator LoadCutoutTextureAsync( MonoBehaviour runner, UITexture texture, Card characterCard, DeckDefinition.DeckKind turnKind, bool isEffects = false )
        {
            string path = PathForCutoutTexture( characterCard, turnKind, isEffects );
            yield return runner.StartCoroutine( LoadTextureAsync( runner, texture, path, characterCard.ParentDeck.ExpansionIdentifier ) );
        }

        public static bool LoadYesNoDialogTexture( UITexture texture, Card characterCard )
        {
            // For card "Foo" the path is "Cutouts/YesNoDialog/YesNoDialogFoo", with the promo
            // identifier preferred when set.
            string path = "Cutouts/YesNoDialog/" + GetYesNoCharacterCutoutFilename( characterCard );
            return LoadTexture( texture, path, characterCard.ParentDeck.ExpansionIdentifier );
        }

        public static string GetYesNoCharacterCutoutFilename( Card characterCard )
        {
            return String.Format( "YesNoDialog{0}", ( characterCard.Definition.PromoIdentifier ?? characterCard.Identifier ) );
        }

        /// <summary>
        /// The environment is found through the game controller of the action, and its identifier
        /// plus the EndingResult name selects a result-specific picture.
        /// </summary>
        public static bool LoadSpecialEnvironmentEndingTexture( UITexture texture, GameOverAction action, bool isEffects = false )
        {
            TurnTaker environment = action.GameController.FindEnvironmentTurnTakerController().TurnTaker;
            string path = PathForSpecialEnvironmentEndingTexture( environment.Identifier, action.EndingResult, isEffects );
            return LoadTexture( texture, path, environment.DeckDefinition.ExpansionIdentifier );
        }

        /// <summary>
        /// Generic environment ending that ignores the result, used when no special variant is
        /// wanted.
        /// </summary>
        public static bool LoadEnvironmentEndingTexture( UITexture texture, GameOverAction action, bool isEffects = false )
        {
            TurnTaker environment = action.GameController.FindEnvironmentTurnTakerController().TurnTaker;
            string path = PathForEnvironmentEndingTexture( environment.Identifier, isEffects );
            return LoadTexture( texture, path, environment.DeckDefinition.ExpansionIdentifier );
        }

        /// <summary>
        /// String overload: the deck definition is looked up only to learn the expansion that holds
        /// the art.
        /// </summary>
        public static bool LoadEnvironmentEndingTexture( UITexture texture, string environmentIdentifier, bool isEffects = false )
        {
            var environment = DeckDefinitionCache.GetDeckDefinition( environmentIdentifier );
            string path = PathForEnvironmentEndingTexture( environmentIdentifier, isEffects );
            return LoadTexture( texture, path, environment.ExpansionIdentifier );
        }

        /// <summary>
        /// Tries the ending for the exact result first, then falls back to the generic
        /// VillainDestroyedVictory or HeroesDestroyedDefeat art chosen by whether the result is a
        /// victory.
        /// </summary>
        public static bool LoadVillainEndingTexture( UITexture texture, GameOverAction action, bool isEffects = false )
        {
            TurnTaker villainTurnTaker = action.GameController.FindVillainTurnTakerController().TurnTaker;
            string path = PathForVillainEndingTexture( villainTurnTaker, action.EndingResult, isEffects );
            bool loadedTexture = LoadTexture( texture, path, villainTurnTaker.DeckDefinition.ExpansionIdentifier );
            // The second attempt loads into the same texture, and its result is returned even if
            // it also fails.
            if( !loadedTexture )
            {
                EndingResult endingResult = action.ResultIsVictory ? EndingResult.VillainDestroyedVictory : EndingResult.HeroesDestroyedDefeat;
                path = PathForVillainEndingTexture( villainTurnTaker, endingResult, isEffects );
                loadedTexture = LoadTexture( texture, path, villainTurnTaker.DeckDefinition.ExpansionIdentifier );
            }
            return loadedTexture;
        }

        public static IEnumerator LoadEnvironmentPanelTextureAsync( MonoBehaviour runner, UITexture texture, TurnTaker environment, int index )
        {
            // The index is inserted after a dash, e.g. environment "Env" and index 3 give
            // "Environments/Env/Env-3".
            string path = PathForEnvironmentPanelTexture( environment, index );
            yield return runner.StartCoroutine( LoadTextureAsync( runner, texture, path, environment.DeckDefinition.ExpansionIdentifier ) );
        }

        public static bool LoadEnvironmentStartOfGameTexture( UITexture texture, string environmentIdentifier )
        {
            // Shares its path with the async variant below, so both resolve the same asset.
            string path = PathForEnvironmentStartOfGameTexture( environmentIdentifier );
            var definition = DeckDefinitionCache.GetDeckDefinition( environmentIdentifier );
            return LoadTexture( texture, path, definition.ExpansionIdentifier );
        }

        public static IEnumerator LoadEnvironmentStartOfGameTextureAsync( MonoBehaviour runner, UITexture texture, string environmentIdentifier )
        {
            string path = PathForEnvironmentStartOfGameTexture( environmentIdentifier );
            var definition = DeckDefinitionCache.GetDeckDefinition( environmentIdentifier );
            yield return runner.StartCoroutine( LoadTextureAsync( runner, texture, path, definition.ExpansionIdentifier ) );
        }

        public static bool LoadHeroStartOfGameTexture( UITexture texture, string deckIdentifier, string characterIdentifier, bool isEffects )
        {
            // The character identifier picks the art, while the deck identifier is used only to
            // find the expansion.
            string path = PathForHeroStartOfGameCutoutTexture( characterIdentifier, isEffects );
            var definition = DeckDefinitionCache.GetDeckDefinition( deckIdentifier );
            return LoadTexture( texture, path, definition.ExpansionIdentifier );
        }

        public static IEnumerator LoadHeroStartOfGameTextureAsync( MonoBehaviour runner, UITexture texture, string deckIdentifier, string characterIdentifier, bool isEffects )
        {
            string path = PathForHeroStartOfGameCutoutTexture( characterIdentifier, isEffects );
            var definition = DeckDefinitionCache.GetDeckDefinition( deckIdentifier );
            yield return runner.StartCoroutine( LoadTextureAsync( runner, texture, path, definition.ExpansionIdentifier ) );
        }

        public static bool LoadVillainStartOfGameTexture( UITexture texture, string deckIdentifier, string characterIdentifier, bool isEffects )
        {
            string path = PathForVillainStartOfGameCutoutTexture( characterIdentifier, isEffects );
            var definition = DeckDefinitionCache.GetDeckDefinition( deckIdentifier );
            return LoadTexture( texture, path, definition.ExpansionIdentifier );
        }

        public static IEnumerator LoadVillainStartOfGameTextureAsync( MonoBehaviour runner, UITexture texture, string deckIdentifier, string characterIdentifier, bool isEffects )
        {
            string path = PathForVillainStartOfGameCutoutTexture( characterIdentifier, isEffects );
            var definition = DeckDefinitionCache.GetDeckDefinition( deckIdentifier );
            yield return runner.StartCoroutine( LoadTextureAsync( runner, texture, path, definition.ExpansionIdentifier ) );
        }

        public static bool LoadDLCStoreBackgroundTexture( UITexture texture, string productIdentifier )
        {
            //NOTE: If you add any extensions, you will need to update the code in this script that removes file extensions
            string path = String.Format( "DLCStore/StoreBackground_{0}", productIdentifier );
            // A null expansion identifier sends this path to Resources, never to an asset bundle.
            return LoadTexture( texture, path, null );
        }

        public static bool LoadMultiplayerAvatarTexture( UITexture texture, string identifier )
        {
            string path = PathForMultiplayerAvatarTexture( identifier );
            return LoadTexture( texture, path, null );
        }

        #endregion

        #region Loading/Downloading asset bundles - main functions

        /// <summary>
        /// Central synchronous route: the bundle stays null for Resources sources, and the return
        /// value is whatever MemoryHelper reports.
        /// </summary>
        public static bool LoadTexture( UITexture texture, string path, string expansionIdentifier )
        {
            AssetSource source;

            path = GetFinalAssetPath( path, expansionIdentifier, out source );

            AssetBundle bundle = null;
            if( source == AssetSource.AssetBundle )
            {
                bundle = LoadAssetBundle( expansionIdentifier );
            }
            bool loaded = MemoryHelper.LoadTexture( texture, path, source, bundle );
            return loaded;
        }

        /// <summary>
        /// Same routing as LoadTexture, but opening the bundle still happens synchronously here
        /// before the async texture load starts.
        /// </summary>
        public static IEnumerator LoadTextureAsync( MonoBehaviour runner, UITexture texture, string path, string expansionIdentifier )
        {
            AssetSource source;
            path = GetFinalAssetPath( path, expansionIdentifier, out source );

            AssetBundle bundle = null;
            if( source == AssetSource.AssetBundle )
            {
                bundle = LoadAssetBundle( expansionIdentifier );
            }
            yield return runner.StartCoroutine( MemoryHelper.LoadTextureAsync( texture, path, source, bundle ) );
        }

        /// <summary>
        /// storedResults is handed to MemoryHelper so the caller can read the loaded textures after
        /// the coroutine ends, since a coroutine returns no value.
        /// </summary>
        public static IEnumerator LoadTexture2DAsync( MonoBehaviour runner, string path, List<Texture2D> storedResults, string expansionIdentifier )
        {
            AssetSource source;
            path = GetFinalAssetPath( path, expansionIdentifier, out source );

            AssetBundle bundle = null;
            if( source == AssetSource.AssetBundle )
            {
                bundle = LoadAssetBundle( expansionIdentifier );
            }
            yield return runner.StartCoroutine( MemoryHelper.LoadTexture2DAsync( path, storedResults, source, bundle ) );
        }

        public static bool LoadSpriteAtlas( UISprite sprite, Card card )
        {
            // Atlas paths depend only on the card's deck, e.g. deck "Bar" gives "Atlas/BarAtlas0".
            string path = PathForSpriteAtlas( card );

            return LoadSpriteAtlas( sprite, path, card.ParentDeck.ExpansionIdentifier );
        }

        public static bool LoadSpriteAtlas( UISprite sprite, string path, string expansionIdentifier )
        {
            AssetSource source;
            // "prefab" is passed as the extension because atlases are stored as prefabs rather
            // than images.
            path = GetFinalAssetPath( path, expansionIdentifier, out source, "prefab" );

            AssetBundle bundle = null;
            if( source == AssetSource.AssetBundle )
            {
                bundle = LoadAssetBundle( expansionIdentifier );
            }
            bool loaded = MemoryHelper.LoadSpriteAtlas( sprite, path, source, bundle );
            return loaded;
        }

        public static bool LoadDeckBrowserText( UILabel label, string deckIdentifier, string characterIdentifier, string fileName )
        {
            // The character identifier and fileName are joined with no separator, e.g. "Foo" and
            // "Bio" give "DeckBrowser/FooBio".
            string file = String.Format( "DeckBrowser/{0}{1}", characterIdentifier, fileName );

            var definition = DeckDefinitionCache.GetDeckDefinition( deckIdentifier );

            // This starting value is overwritten by the out parameter of GetFinalAssetPath.
            var source = ResourceHelper.AssetSource.Resources;
            // A non-null expansion means only the file name, "FooBio" in the example, is looked up
            // inside the bundle.
            file = GetFinalAssetPath( file, definition.ExpansionIdentifier, out source, "txt" );
            TextAsset textAsset = null;

            switch( source )
            {
                case ResourceHelper.AssetSource.Resources:
                    textAsset = Resources.Load<TextAsset>( file );
                    break;
                case ResourceHelper.AssetSource.Editor:
                    break;
                case AssetSource.AssetBundle:
                    var bundle = LoadAssetBundle( definition.ExpansionIdentifier );
                    if( bundle != null )
                    {
                        textAsset = bundle.LoadAsset<TextAsset>( file );
                    }
                    break;
            }

            // Returns false, leaving the label unchanged, when nothing was found in either source.
            if( textAsset != null )
            {
                label.text = textAsset.text;
                // The label keeps its own copy of the string, so the text asset can be released
                // right after copying.
                Resources.UnloadAsset( textAsset );
                return true;
            }

            return false;
        }

        #endregion

        public static bool LoadMusic( string musicID, string deckIdentifier )
        {
            return LoadAudio( musicID, deckIdentifier, true );
        }

        public static bool LoadEffect( string effectID, string deckIdentifier )
        {
            return LoadAudio( effectID, deckIdentifier, false );
        }

        /// <summary>
        /// Does nothing and returns false when no AudioController instance exists. Music is read
        /// from "Music/{id}" and effects from "Effects/{id}", each registered in its matching audio
        /// category.
        /// </summary>
        private static bool LoadAudio( string audioID, string deckIdentifier, bool isMusic )
        {
            if( SingletonMonoBehaviour<AudioController>.DoesInstanceExist() )
            {
                string filePath;
                string category;
                if( isMusic )
                {
                    filePath = "Music";
                    category = GameConstants.MusicCategory;
                }
                else
                {
                    filePath = "Effects";
                    category = GameConstants.EffectsCategory;
                }
                filePath += string.Format( "/{0}", audioID );

                var definition = DeckDefinitionCache.GetDeckDefinition( deckIdentifier );

                var source = ResourceHelper.AssetSource.Resources;
                // "wav" is passed as the extension; with an expansion only the audio ID remains as
                // the asset name.
                filePath = GetFinalAssetPath( filePath, definition.ExpansionIdentifier, out source, "wav" );
                AudioClip audioClip = null;
                switch( source )
                {
                    case ResourceHelper.AssetSource.Resources:
                        audioClip = Resources.Load<AudioClip>( filePath );
                        break;
                    case ResourceHelper.AssetSource.Editor:
                        break;
                    case AssetSource.AssetBundle:
                        var bundle = LoadAssetBundle( definition.ExpansionIdentifier );
                        if( bundle != null )
                        {
                            audioClip = bundle.LoadAsset<AudioClip>( filePath );
                        }
                        break;
                }

                if( audioClip != null )
                {
                    // Registers the clip in the chosen category under audioID.
                    AudioItem item = AudioController.AddToCategory( AudioController.GetCategory( category ), audioClip, audioID );

                    if( isMusic )
                    {
                        // Music items loop and are kept across scene loads, unlike effects, which
                        // keep the category defaults.
                        item.Loop = AudioItem.LoopMode.LoopSubitem;
                        item.DestroyOnLoad = false;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A null expansion identifier leaves the full relative path for Resources. Otherwise the
        /// source becomes AssetBundle and only the file name without extension remains, e.g.
        /// "LargeCardTextures/Bar/FooBack" becomes "FooBack". This means bundle assets are matched
        /// by file name alone, and anything after the last dot in that name is dropped.
        /// </summary>
        private static string GetFinalAssetPath( string path, string expansionIdentifier, out AssetSource source, string extension = "jpg" )
        {
            source = AssetSource.Resources;
            if( expansionIdentifier != null )
            {
                source = AssetSource.AssetBundle;
                path = Path.GetFileNameWithoutExtension( path );
            }

            return path;
        }

        /// <summary>
        /// Returns null for a null identifier or when the bundle cannot be opened. Otherwise it
        /// reuses the cached bundle or opens the file reported by DLCHelper and caches it.
        /// </summary>
        public static AssetBundle LoadAssetBundle( string expansionIdentifier )
        {
            AssetBundle bundle = null;
            if( expansionIdentifier != null )
            {
                if( AssetBundles.ContainsKey( expansionIdentifier ) )
                {
                    bundle = AssetBundles[expansionIdentifier];
                }
                if( bundle == null )
                {
                    // Three outcomes are logged separately: no path known for the expansion, a
                    // path whose file is missing, and a file that exists but fails to open.
                    var filePath = DLCHelper.AssetBundlePathForExpansionIdentifier( expansionIdentifier );
                    if( filePath != null && File.Exists( filePath ) )
                    {
                        Debug.Log( "Attempting to load asset bundle at " + filePath );
                        bundle = AssetBundle.CreateFromFile( filePath );
                        if( bundle != null )
                        {
                            // Caching only on success means a later call retries a bundle that
                            // failed to open.
                            AssetBundles[expansionIdentifier] = bundle;
                        }
                        else
                        {
                            Debug.LogWarning( "Unable to load asset bundle: " + filePath );
                        }
                    }
                    else if( filePath == null )
                    {
                        Debug.LogWarning( "Path not available for asset bundle: " + expansionIdentifier );
                    }
                    else
                    {
                        Debug.LogWarning( "File not found for asset bundle: " + filePath );
                    }
                }
            }
            return bundle;
        }

        #region Path helpers

        public static string PathForEnvironmentStartOfGameTexture( string environmentIdentifier )
        {
            // Environment "Env" gives "Environments/Env/Env-Start".
            return String.Format( "Environments/{0}/{0}-Start", environmentIdentifier );
        }

        public static string PathForEnvironmentEndingTexture( string environmentIdentifier, bool isEffects = false )
        {
            string suffix = isEffects ? EffectsTextureSuffix : string.Empty;
            // Environment "Env" gives "Endings/Environments/Ending-Env", or "Ending-EnvEffects"
            // for the effects layer.
            return String.Format( "Endings/Environments/Ending-{0}{1}", environmentIdentifier, suffix );
        }

        public static string PathForSpecialEnvironmentEndingTexture( string environmentIdentifier, EndingResult result, bool isEffects )
        {
            string suffix = isEffects ? EffectsTextureSuffix : string.Empty;
            // The result enum's member name is appended, e.g. "Env" with VillainDestroyedVictory
            // gives "Endings/Environments/Ending-EnvVillainDestroyedVictory".
            return string.Format( "Endings/Environments/Ending-{0}{1}{2}", environmentIdentifier, result.ToString(), suffix );
        }

        public static string PathForHeroStartOfGameCutoutTexture( string characterCardIdentifier, bool isEffects = false )
        {
            string suffix = isEffects ? EffectsTextureSuffix : string.Empty;
            return String.Format( "Cutouts/StartOfGame/Heroes/{0}StartOfGame{1}", characterCardIdentifier, suffix );
        }

        public static string PathForVillainStartOfGameCutoutTexture( string characterCardIdentifier, bool isEffects = false )
        {
            string suffix = isEffects ? EffectsTextureSuffix : string.Empty;
            // Villain start art lives beside hero art but under "Villains", e.g.
            // "Cutouts/StartOfGame/Villains/FooStartOfGame".
            return String.Format( "Cutouts/StartOfGame/Villains/{0}StartOfGame{1}", characterCardIdentifier, suffix );
        }

        public static string PathForVillainEndingTexture( TurnTaker villainTurnTaker, EndingResult result, bool isEffects = false )
        {
            // The folder is named by the villain turn taker, and the file by the character, with
            // the promo identifier preferred.
            string characterIdentifier = villainTurnTaker.CharacterCard.Definition.PromoIdentifier ?? villainTurnTaker.CharacterCard.Identifier;
            string suffix = isEffects ? EffectsTextureSuffix : string.Empty;
            return String.Format( "Endings/Villains/{0}/{1}{2}{3}", villainTurnTaker.Identifier, characterIdentifier, result.ToString(), suffix );
        }

        public static string PathForCutoutTexture( Card characterCard, DeckDefinition.DeckKind turnKind, bool isEffects = false )
        {
            // Only hero cards can use damaged art; a hero at 9 HP gets "Damaged", while one at 10
            // does not.
            bool isDamaged = characterCard.IsHero && characterCard.HitPoints < 10;
            return PathForCutoutTexture( characterCard.Definition, characterCard.Owner.DeckDefinition, turnKind, characterCard.IsFlipped, isDamaged, isEffects );
        }

        /// <summary>
        /// The parts are appended in a fixed order: character, turn, Flipped, Damaged, Effects. For
        /// example, hero deck "Bar", character "Foo", turn kind K, flipped and damaged gives
        /// "Cutouts/Heroes/Bar/FooKTurnFlippedDamaged".
        /// </summary>
        public static string PathForCutoutTexture( CardDefinition characterCardDefinition, DeckDefinition deckDefinition, DeckDefinition.DeckKind turnKind, bool isFlipped = false, bool isDamaged = false, bool isEffects = false )
        {
            string characterIdentifier = characterCardDefinition.PromoIdentifier ?? characterCardDefinition.Identifier;
            string heroOrVillain = deckDefinition.IsHero ? "Heroes" : "Villains";
            string flipped = isFlipped ? "Flipped" : string.Empty;
            string damaged = isDamaged ? "Damaged" : string.Empty;
            string suffix = isEffects ? EffectsTextureSuffix : string.Empty;
            string turn = turnKind.ToString() + "Turn";

            // ugly hack to make the ennead flipped card an exception
            if( deckDefinition.Identifier == "TheEnnead" && isFlipped )
            {
                // With the turn part removed, that deck's flipped art resolves to the same file
                // whatever turnKind is.
                turn = string.Empty;
            }

            return String.Format( "Cutouts/{0}/{1}/{2}{3}{4}{5}{6}", heroOrVillain, deckDefinition.Identifier, characterIdentifier, turn, flipped, damaged, suffix );
        }

        public static string PathForSpriteAtlas( Card card )
        {
            return PathForSpriteAtlas( card.ParentDeck.Identifier );
        }

        public static string PathForSpriteAtlas( string deckIdentifier )
        {
            // The trailing "Atlas0" is fixed, so each deck maps to exactly one atlas name.
            return String.Format( "Atlas/{0}Atlas0", deckIdentifier );
        }

        public static string PathForEnvironmentPanelTexture( TurnTaker environment, int index )
        {
            // Used by the async panel loader with the same identifier and index layout.
            return String.Format( "Environments/{0}/{0}-{1}", environment.Identifier, index );
        }

        public static string PathForMultiplayerAvatarTexture( string identifier )
        {
            // The identifier is used as the file name directly under the avatars folder.
            return String.Format( "MultiplayerAvatars/{0}", identifier );
        }
        #endregion
    }
}
