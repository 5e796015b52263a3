/*
 * Shows a card's character cutout as four texture widgets: a main layer and an effects layer for
 * the hero turn, and the same pair for the villain turn. Configure stores the card, sets fill,
 * pivot and depth, then loads any side whose resolved texture path differs from the one last
 * recorded. The recorded paths serve both as a reload cache and as the flag UpdateCutoutVisibility
 * reads to decide whether a side may be shown. Textures can be loaded at once, loaded by
 * coroutine, or preloaded into four fixed slots by PreloadCutouts and later swapped in by
 * ApplyPreloadedCutouts.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Handelabra.Sentinels.Engine.Model;
using Object = System.Object;


namespace Handelabra.Sentinels.View
{
	public class UICharacterCutout : MonoBehaviour
	{
		/// <summary>
		/// Each effects layer copies its main layer's uvRect and pivot, so both layers crop and
		/// anchor the same way.
		/// </summary>
		public UITexture heroTurnTexture;
		public UITexture heroTurnEffectsTexture;
		public UITexture villainTurnTexture;
		public UITexture villainTurnEffectsTexture;

		public UIAnimatedWidget animatedWidget;

		public CutoutConfiguration cutoutConfiguration;

		/// <summary>
		/// Holds the hero-side path last loaded, or null if none is loaded. A new path is compared
		/// against it to skip reloading, and null hides the hero side in UpdateCutoutVisibility.
		/// </summary>
		[NonSerialized]
		private string _loadedHeroTurnTexturePath;
		
		[NonSerialized]
		private string _loadedVillainTurnTexturePath;

		[NonSerialized]
		private Card _card;

		/// <summary>
		/// Filled by PreloadCutouts in the order hero, hero effects, villain, villain effects.
		/// ApplyPreloadedCutouts reads it by that position and then clears it.
		/// </summary>
		[NonSerialized]
		private List<KeyValuePair<String, Texture2D>> _preloadedCutouts;

		/// <summary>
		/// True only for an active Ennead character card. While it is false, Update reapplies
		/// AspectFill every frame.
		/// </summary>
		[NonSerialized]
		private bool _aspectFit;

		public Card Card
		{
			get { return _card; }
		}

		void Start()
		{
			// textures cannot currently be loaded from a separate thread, so use Unity's main thread memory manager to unload these textures
			heroTurnTexture.MemoryHelperManaged = true;
			heroTurnEffectsTexture.MemoryHelperManaged = true;
			villainTurnTexture.MemoryHelperManaged = true;
			villainTurnEffectsTexture.MemoryHelperManaged = true;
		}

		void Update()
		{
			// fill can't be configured in HeroSystem, so do this at runtime to force fill to fix squished cutouts and deal with loading complications
			if (!_aspectFit)
			{
				heroTurnTexture.AspectFill();
				// The effects layer takes the main layer's recomputed uvRect so the overlay stays
				// aligned with the filled cutout.
				heroTurnEffectsTexture.uvRect = heroTurnTexture.uvRect;
			
				villainTurnTexture.AspectFill();
				villainTurnEffectsTexture.uvRect = villainTurnTexture.uvRect;
			}
		}

		/// <summary>
		/// The card must be stored first because both UpdateAspectFitSettings and
		/// UpdateCutoutSprites read _card.
		/// </summary>
		public void Configure(Card card, int depthOffset)
		{
			_card = card;
			
			UpdateAspectFitSettings();

			ApplyDepthOffset(depthOffset);
			
			UpdateCutoutSprites();
		}

		private void UpdateAspectFitSettings()
		{
			// A null card leaves every setting as it was, including the previous _aspectFit.
			if (_card != null)
			{
				_aspectFit = _card.IsActiveEnneadCharacter;

				heroTurnTexture.fixedAspect = _aspectFit;
				heroTurnEffectsTexture.fixedAspect = _aspectFit;

				villainTurnTexture.fixedAspect = _aspectFit;
				villainTurnEffectsTexture.fixedAspect = _aspectFit;

				if (_aspectFit)
				{
					// In fixed-aspect mode the full texture is shown uncropped. The hero side
					// anchors bottom right and the villain side bottom left.
					heroTurnTexture.uvRect = new Rect(0f, 0f, 1f, 1f);
					heroTurnEffectsTexture.uvRect = heroTurnTexture.uvRect;

					villainTurnTexture.uvRect = heroTurnTexture.uvRect;
					villainTurnEffectsTexture.uvRect = heroTurnTexture.uvRect;

					heroTurnTexture.pivot = UIWidget.Pivot.BottomRight;
					heroTurnEffectsTexture.pivot = heroTurnTexture.pivot;

					villainTurnTexture.pivot = UIWidget.Pivot.BottomLeft;
					villainTurnEffectsTexture.pivot = villainTurnTexture.pivot;
				}
			}
		}

		/// <summary>
		/// Adds to the current depths rather than setting them. Applying an offset of 3 to depth 10
		/// gives 13, and applying it again gives 16.
		/// </summary>
		public void ApplyDepthOffset(int depthOffset)
		{
			heroTurnTexture.depth += depthOffset;
			heroTurnEffectsTexture.depth += depthOffset;

			villainTurnTexture.depth += depthOffset;
			villainTurnEffectsTexture.depth += depthOffset;
		}

		public void MakeVisible(bool visible, bool animated)
		{
			// Only the two main layers fade, and the effects layers keep their alpha. Fading in
			// and fading out both use FadeOutDuration.
			float alpha = visible ? 1f : 0f;
			
			if (animated)
			{
				float duration = GameConstants.FadeOutDuration;
				TweenParms parms = new TweenParms()
				    .Prop("alpha", alpha)
				    .Ease(EaseType.EaseInOutCubic);
				
				HOTween.To(heroTurnTexture, duration, parms);
				HOTween.To(villainTurnTexture, duration, parms);
			}
			else
			{
				heroTurnTexture.alpha = alpha;
				villainTurnTexture.alpha = alpha;
			}
		}

		public void UpdateCutoutSprites()
		{
			if (_card != null)
			{
				string heroTurnTexturePath = ResourceHelper.PathForCutoutTexture(_card, DeckDefinition.DeckKind.Hero, false);
				string villainTurnTexturePath = ResourceHelper.PathForCutoutTexture(_card, DeckDefinition.DeckKind.Villain, false);

				// Loading is skipped when the resolved path has not changed, so switching to a
				// card that shares a path keeps the textures already shown.
				if (heroTurnTexturePath != _loadedHeroTurnTexturePath)
				{
					_loadedHeroTurnTexturePath = heroTurnTexturePath;
					LoadTextures(heroTurnTexture, heroTurnEffectsTexture, DeckDefinition.DeckKind.Hero);
				}
				if (villainTurnTexturePath != _loadedVillainTurnTexturePath)
				{
					_loadedVillainTurnTexturePath = villainTurnTexturePath;
					LoadTextures(villainTurnTexture, villainTurnEffectsTexture, DeckDefinition.DeckKind.Villain);
				}
			}
			else
			{
				// With no card, all four textures are unloaded and both paths are cleared. A later
				// call with a card therefore reloads everything, and visibility hides both sides.
				MemoryHelper.UnloadTexture(villainTurnTexture);
				MemoryHelper.UnloadTexture(villainTurnEffectsTexture);
				_loadedVillainTurnTexturePath = null;

				MemoryHelper.UnloadTexture(heroTurnTexture);
				MemoryHelper.UnloadTexture(heroTurnEffectsTexture);
				_loadedHeroTurnTexturePath = null;
			}
		}

		private void LoadTextures(UITexture texture, UITexture effectsTexture, DeckDefinition.DeckKind turnKind)
		{
			// The main layer loads first because the configuration lookup below keys on its
			// texture name.
			ResourceHelper.LoadCutoutTexture(texture, _card, turnKind, false);
			ResourceHelper.LoadCutoutTexture(effectsTexture, _card, turnKind, true);
			if (texture.mainTexture != null)
			{
				// if the real texture has been loaded, then see if we need to do any dynamic configuration based on the texture name
				CutoutConfigEntry? configEntryEntry = cutoutConfiguration.EntryForTextureName(texture.mainTexture.name);
				if (configEntryEntry != null)
				{
					if (configEntryEntry.Value.FadeOutAfterDisplay)
					{
						// An entry marked FadeOutAfterDisplay makes the main layer start at alpha
						// 0.
						texture.alpha = 0;
					}
				}
			}
		}

		/// <summary>
		/// Loads the four textures one after another, and each coroutine finishes before the next
		/// one starts. The path is recorded before loading begins, so a repeat call during a load
		/// skips that side. Unlike LoadTextures, it neither applies FadeOutAfterDisplay nor unloads
		/// anything when there is no card.
		/// </summary>
		public IEnumerator UpdateCutoutSpritesAsync()
		{
			if (_card != null)
			{
				string heroTurnTexturePath = ResourceHelper.PathForCutoutTexture(_card, DeckDefinition.DeckKind.Hero, false);
				string villainTurnTexturePath = ResourceHelper.PathForCutoutTexture(_card, DeckDefinition.DeckKind.Villain, false);

				if (heroTurnTexturePath != _loadedHeroTurnTexturePath)
				{
					_loadedHeroTurnTexturePath = heroTurnTexturePath;
					yield return StartCoroutine(ResourceHelper.LoadCutoutTextureAsync(this, heroTurnTexture, _card, DeckDefinition.DeckKind.Hero, false));
					yield return StartCoroutine(ResourceHelper.LoadCutoutTextureAsync(this, heroTurnEffectsTexture, _card, DeckDefinition.DeckKind.Hero, true));
				}
				if (villainTurnTexturePath != _loadedVillainTurnTexturePath)
				{
					_loadedVillainTurnTexturePath = villainTurnTexturePath;
					yield return StartCoroutine(ResourceHelper.LoadCutoutTextureAsync(this, villainTurnTexture, _card, DeckDefinition.DeckKind.Villain, false));
					yield return StartCoroutine(ResourceHelper.LoadCutoutTextureAsync(this, villainTurnEffectsTexture, _card, DeckDefinition.DeckKind.Villain, true));
				}
			}
		}

		/// <summary>
		/// Loads all four textures without assigning them to widgets. A failed load still adds an
		/// entry with a null texture through FirstOrDefault, so the count stays at four. With no
		/// card, any earlier list is left in place.
		/// </summary>
		public IEnumerator PreloadCutouts()
		{
			if (_card != null)
			{
				_preloadedCutouts = new List<KeyValuePair<string, Texture2D>>();
				
				string heroTurnTexturePath = ResourceHelper.PathForCutoutTexture(_card, DeckDefinition.DeckKind.Hero, false);
				string heroTurnEffectsTexturePath = ResourceHelper.PathForCutoutTexture(_card, DeckDefinition.DeckKind.Hero, true);
				
				string villainTurnTexturePath = ResourceHelper.PathForCutoutTexture(_card, DeckDefinition.DeckKind.Villain, false);
				string villainTurnEffectsTexturePath = ResourceHelper.PathForCutoutTexture(_card, DeckDefinition.DeckKind.Villain, true);
				 
				string[] texturePaths = new string[]{heroTurnTexturePath, heroTurnEffectsTexturePath, villainTurnTexturePath, villainTurnEffectsTexturePath};

				foreach (string path in texturePaths)
				{
					List<Texture2D> textureResult = new List<Texture2D>();
					yield return StartCoroutine(ResourceHelper.LoadTexture2DAsync(this, path, textureResult, _card.ParentDeck.ExpansionIdentifier));
					KeyValuePair<string, Texture2D> loadedTexture = new KeyValuePair<string, Texture2D>(path, textureResult.FirstOrDefault());
					_preloadedCutouts.Add(loadedTexture);
				}
			}
		}

		public void ApplyPreloadedCutouts()
		{
			// Only a complete set of four is applied, and any other state is discarded. The list
			// is always cleared at the end, so each preload is applied at most once.
			if (_preloadedCutouts != null && _preloadedCutouts.Count() == 4)
			{
				// !!! the order in which these cutouts are loaded their respective textures must match the order in the structure populated during preloading
				_loadedHeroTurnTexturePath = _preloadedCutouts.ElementAt(0).Key;
				// Each widget's old texture is unloaded before the preloaded one replaces it.
				MemoryHelper.UnloadTexture(heroTurnTexture);
				heroTurnTexture.mainTexture = _preloadedCutouts.ElementAt(0).Value;
				MemoryHelper.UnloadTexture(heroTurnEffectsTexture);
				heroTurnEffectsTexture.mainTexture = _preloadedCutouts.ElementAt(1).Value;

				_loadedVillainTurnTexturePath = _preloadedCutouts.ElementAt(2).Key;
				MemoryHelper.UnloadTexture(villainTurnTexture);
				villainTurnTexture.mainTexture = _preloadedCutouts.ElementAt(2).Value;
				MemoryHelper.UnloadTexture(villainTurnEffectsTexture);
				villainTurnEffectsTexture.mainTexture = _preloadedCutouts.ElementAt(3).Value;

				// Reapplies fill, uv and pivot settings for the current card now that new textures
				// are in place.
				UpdateAspectFitSettings();
			}

			_preloadedCutouts = null;
		}

		public void UpdateCutoutVisibility(UICharacterPanelLocation.TargetCutout target, bool animated)
		{
			// sigh, apparently have to enable objects for textures to be visible...

			heroTurnTexture.gameObject.SetActive(true);
			heroTurnEffectsTexture.gameObject.SetActive(true);
			villainTurnTexture.gameObject.SetActive(true);
			villainTurnEffectsTexture.gameObject.SetActive(true);
			// All four objects are activated first, then the enabled flags pick one side. A target
			// other than these two leaves the enabled flags unchanged.
			if (target == UICharacterPanelLocation.TargetCutout.HeroCutout)
			{
				villainTurnTexture.enabled = false;
				villainTurnEffectsTexture.enabled = false;

				// The side appears only if a path was recorded for it, and its effects layer
				// follows the main layer.
				heroTurnTexture.enabled = _loadedHeroTurnTexturePath != null;
				heroTurnEffectsTexture.enabled = heroTurnTexture.enabled;
			}
			else if (target == UICharacterPanelLocation.TargetCutout.VillainCutout)
			{
				heroTurnTexture.enabled = false;
				heroTurnEffectsTexture.enabled = false;

				villainTurnTexture.enabled = _loadedVillainTurnTexturePath != null;
				villainTurnEffectsTexture.enabled = villainTurnTexture.enabled;
			}
		}

		public void EnableEffects(bool isEnabled)
		{
			// if effects need to be disabled, then disable the TweenAlpha components and hold the effects at a steady alpha
			// ReSharper disable once PossibleNullReferenceException
			TweenAlpha heroTurnTextureTweenAlpha = heroTurnEffectsTexture.GetComponent<TweenAlpha>();
			// ReSharper disable once PossibleNullReferenceException
			TweenAlpha villainTurnTextureTweenAlpha = villainTurnEffectsTexture.GetComponent<TweenAlpha>();

			// Both effects widgets are expected to carry a TweenAlpha component.
			heroTurnTextureTweenAlpha.enabled = isEnabled;
			villainTurnTextureTweenAlpha.enabled = isEnabled;

			if (!isEnabled)
			{
				// When disabled, the alpha is held at the tween's midpoint, so a tween from 0.2 to
				// 0.8 holds 0.5.
				heroTurnEffectsTexture.alpha = (heroTurnTextureTweenAlpha.from + heroTurnTextureTweenAlpha.to) / 2f;
				villainTurnEffectsTexture.alpha = (villainTurnTextureTweenAlpha.from + villainTurnTextureTweenAlpha.to) / 2f;
			}
		}

		public CutoutConfigEntry? GetActiveConfigEntry()
		{
			string cutoutTextureName = null;
			// The hero side wins if both are enabled. If neither side has a texture, a null name
			// is passed to the lookup.
			if (heroTurnTexture.enabled && heroTurnTexture.mainTexture != null)
			{
				cutoutTextureName = heroTurnTexture.mainTexture.name;
			}
			else if (villainTurnTexture.enabled && villainTurnTexture.mainTexture != null)
			{
				cutoutTextureName = villainTurnTexture.mainTexture.name;
			}

			return cutoutConfiguration.EntryForTextureName(cutoutTextureName);
		}

		public float GetFlipXOffset()
		{
			string cutoutTextureName = null;
			int width = 0;

			if (heroTurnTexture.enabled && heroTurnTexture.mainTexture != null)
			{
				cutoutTextureName = heroTurnTexture.mainTexture.name;
				width = heroTurnTexture.width;
			}
			else if (villainTurnTexture.enabled && villainTurnTexture.mainTexture != null)
			{
				cutoutTextureName = villainTurnTexture.mainTexture.name;
				width = villainTurnTexture.width;
			}

			// The configured scale is a fraction of the displayed widget width, so 0.25 at width
			// 400 returns 100. If no scale is configured, the method returns 0.
			float? offsetScale = cutoutConfiguration.FlipXOffsetForTextureName(cutoutTextureName);
			if (offsetScale != null)
			{
				return offsetScale.Value * width;
			}

			return 0;
		}
	}	
}
