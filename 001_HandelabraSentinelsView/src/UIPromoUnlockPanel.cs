using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.View;
using Holoville.HOTween;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Shows an unlocked variant card spinning in with its hero or villain art, and lets the player
/// share one screenshot of it.
/// </summary>
public class UIPromoUnlockPanel : MonoBehaviour
{
	public GameObject container;
	public UILabel announcementLabel;
	
	public UIPanel showCardPanel;
	public UITexture heroTexture;
	public UITexture heroEffectsTexture;
    public UITexture villainTexture;
    public UITexture villainEffectsTexture;

	public UIButton ContinueButton;
	public UIButton ShareButton;
	public UILabel ShareButtonLabel;
    public UILabel ShareResultLabel;

	[NonSerialized]
	private Card _card;
	[NonSerialized]
	private string _promoIdentifier;
	[NonSerialized]
	private UICardView _fullCardView;
	[NonSerialized]
	private Texture2D _shareScreenshot;
	[NonSerialized]
	private string _shareMessage = "Variant Unlocked! #SentinelsGame"; // We'll make sure this is overridden later on.

    /// <summary>
    /// Both the card and its owner must be non-null; otherwise only a warning is logged and the
    /// panel stays hidden.
    /// </summary>
    public void Show(UnlockPromoCardAction action)
	{
		_card = action.PromoCardToUnlock.Card;

		if (_card != null)
		{
            if (_card.Owner != null)
			{
				// Moving the card out of game before building its view keeps it from being treated
				// as part of any in-play location.
				_card.Location = _card.Owner.OutOfGame;

				announcementLabel.text = "You've just unlocked a variant card!";

				_shareMessage = $"I unlocked {action.PromoCardToUnlock.Card.Title} in #SentinelsGame";

				_promoIdentifier = action.PromoCardToUnlock.PromoIdentifier;

                container.SetActive(true);

                // Buttons stay hidden until ShowUnlockedCard finishes its three-second spin, so
                // sharing cannot capture a half-scaled card.
                ContinueButton.gameObject.SetActive(false);
                ShareButton.gameObject.SetActive(false);

                StartCoroutine(ShowUnlockedCard());

				// Heroes slide up from below the screen, every other card slides in from the left.
				if (_card.IsHero)
				{
					StartCoroutine(ShowHeroCutout());
				}
				else
				{
					StartCoroutine(ShowVillainCutout());
				}

				StartCoroutine(EffectsHelper.PlayEffectDuckingMusic("UnlockVariantCard"));
			}
            else
            {
                Debug.LogWarning("Unlocked card owner is null!");
            }
		}
        else
        {
            Debug.LogWarning("Unlocked card is null!");
        }
	}

	public void Hide()
	{
        // Dropping the cached screenshot makes the next unlock take a fresh one instead of reusing
        // the previous card's image.
        _shareScreenshot = null;
        ShareResultLabel.gameObject.SetActive(false);

		UICardViewFactory.DestroyCardView(_fullCardView);

		MemoryHelper.UnloadTexture(heroTexture);
		MemoryHelper.UnloadTexture(heroEffectsTexture);
        MemoryHelper.UnloadTexture(villainTexture);
        MemoryHelper.UnloadTexture(villainEffectsTexture);

		container.SetActive(false);
	}

	public void Share()
	{
		StartCoroutine(ShareScreenshot());
	}

	/// <summary>
	/// The first share captures and caches the screenshot; later shares reuse that image even if
	/// the screen has changed.
	/// </summary>
	private IEnumerator ShareScreenshot()
	{
		ShareButtonLabel.text = "Sharing...";
		ShareButton.isEnabled = false;
        ShareResultLabel.gameObject.SetActive(false);

		// Waiting for the end of the frame lets the "Sharing..." label and disabled button render
		// before any work starts.
		yield return new WaitForEndOfFrame();

        // The first time we share a screenshot, we are outputting a variant card being unlocked: this one will hijack the whole
        // screen with custom effects.
        // When the user tries to share this way again, we mightn't have a valid screen- the card here might be a different one
        // from the unlockable, or the user might have moved screens and this screen is unavailable! 
        // That's why the screenshot is saved off here: it's one authoritative screenshot of this cool stuff.

		if (_shareScreenshot == null)
		{
			// Buttons are hidden only by alpha, not deactivated, so layout does not shift in the
			// captured image.
			var rememberedButtons = new [] { ContinueButton, ShareButton };

			foreach (var button in rememberedButtons) 
			{
				button.enabled = false;
				var buttonSprite = button.GetComponent<UISprite>();
				
				if (buttonSprite != null)
				{
					buttonSprite.alpha = 0.0f;
				}
			}

			// The pulsing effect tweens are stopped at a fixed half alpha so the screenshot shows
			// a steady midpoint rather than a random frame of the pulse.
			heroEffectsTexture.GetComponent<TweenAlpha>().enabled = false;
			heroEffectsTexture.alpha = 0.5f;

			villainEffectsTexture.GetComponent<TweenAlpha>().enabled = false;
			villainEffectsTexture.alpha = 0.5f;

			// A second end-of-frame wait makes the hidden buttons and fixed alpha visible in the
			// rendered frame before capture.
			yield return new WaitForEndOfFrame();

			Camera cam = GameObject.Find("UI Camera (2D)").GetComponent<Camera>();

			_shareScreenshot = SharingHelper.TakeScreenshot(cam);

			// Restores the buttons and effect tweens exactly as they were switched off above.
			foreach (var button in rememberedButtons) 
			{
				button.enabled = true;
				var buttonSprite = button.GetComponent<UISprite>();

				if (buttonSprite != null)
				{
					buttonSprite.alpha = 1.0f;
				}
			}

			heroEffectsTexture.GetComponent<TweenAlpha>().enabled = true;
			villainEffectsTexture.GetComponent<TweenAlpha>().enabled = true;
        }

        // A failed share leaves the cached screenshot in place, so a retry sends the same image.
        var success = SharingHelper.ShareImage(_shareScreenshot, _shareMessage);

        yield return new WaitForEndOfFrame();

		ShareButton.isEnabled = true;
		ShareButtonLabel.text = "Share";

        var resultMessage = success ? "Screenshot shared!" : "Could not share screenshot, please try again.";
        ShareResultLabel.gameObject.SetActive(true);
        ShareResultLabel.text = resultMessage;
	}
    
	private IEnumerator ShowUnlockedCard()
	{
		var fullCardParent = showCardPanel.gameObject;

		// The card starts at 0.01 scale and grows to 0.5 while turning 720 degrees; Beyond360
		// makes it spin two full turns instead of taking the short path to zero.
		_fullCardView = UICardViewFactory.CreateCard(_card, UICardViewFactory.CardType.FullCard, fullCardParent, true).GetComponent<UICardView>();
        
        var startingScale = 0.01f;
        var endingScale = 0.5f;

		_fullCardView.transform.localScale = new Vector3(startingScale, startingScale);

		TweenParms parms = new TweenParms();
		parms.Prop("localScale", new Vector3(endingScale, endingScale));
		parms.Prop("localRotation", new Holoville.HOTween.Plugins.PlugQuaternion(new Vector3(0, 0, 720)).Beyond360());
		parms.Ease(EaseType.EaseOutCubic);
        yield return StartCoroutine(HOTween.To(_fullCardView.transform, 3, parms).WaitForCompletion());

        ContinueButton.gameObject.SetActive(true);
        ShareButton.gameObject.SetActive(true);
	}

	private IEnumerator ShowHeroCutout()
	{
		// Screen height is converted into UI units so the start position sits fully below the
		// visible area.
		float adjustment = UIRoot.GetPixelSizeAdjustment(heroTexture.gameObject);
        float screenHeight = Screen.height*adjustment;

		// This sorts out the anchors on the image: they're probably in totally the wrong spot if they update, so we want to grab
		// the target location, temporarily disable them, then load our images, then re-enable the anchors/enable updating them.
        heroTexture.ResetAndUpdateAnchors();
        yield return new WaitForEndOfFrame();
        // Anchors now update only on enable, so they no longer snap the texture back while it is
        // moved by hand.
        heroTexture.updateAnchors = UIRect.AnchorUpdate.OnEnable;

        var heroTargetLocation = heroTexture.transform.localPosition;
        Debug.Log("Target location: "+heroTargetLocation);

        // Starting half a screen plus half the texture below centre keeps the art off screen until
        // the tween brings it up.
        heroTexture.transform.localPosition = new Vector3(heroTargetLocation.x, -screenHeight/2-heroTexture.height/2f, heroTargetLocation.z);
        Debug.Log("Starting location: "+heroTexture.transform.localPosition);

        // Art loads before the slide so the texture does not appear blank while moving.
        yield return StartCoroutine(ResourceHelper.LoadHeroStartOfGameTextureAsync(this, heroTexture, _card.ParentDeck.Identifier, characterIdentifier:_promoIdentifier, isEffects:false));
        yield return StartCoroutine(ResourceHelper.LoadHeroStartOfGameTextureAsync(this, heroEffectsTexture, _card.ParentDeck.Identifier, characterIdentifier:_promoIdentifier, isEffects:true));

		yield return StartCoroutine(HOTween.To(heroTexture.transform, 3, new TweenParms().Prop("localPosition", heroTargetLocation).Ease(EaseType.EaseOutCubic)).WaitForCompletion());
	}
	
	private IEnumerator ShowVillainCutout()
	{
		float adjustment = UIRoot.GetPixelSizeAdjustment(villainTexture.gameObject);
        float screenWidth = Screen.width*adjustment;

		// This sorts out the anchors on the image: they're probably in totally the wrong spot if they update, so we want to grab
		// the target location, temporarily disable them, then load our images, then re-enable the anchors/enable updating them.
        villainTexture.ResetAndUpdateAnchors();
        yield return new WaitForEndOfFrame();
        villainTexture.updateAnchors = UIRect.AnchorUpdate.OnEnable;

        var targetLocation = villainTexture.transform.localPosition;
        Debug.Log("Target location: "+targetLocation);

        // Mirrors the hero cutout horizontally: half a screen plus half the texture to the left of
        // the target.
        villainTexture.transform.localPosition = new Vector3(targetLocation.x - screenWidth/2 - villainTexture.width/2f, targetLocation.y, targetLocation.z);
        Debug.Log("Starting location: "+villainTexture.transform.localPosition);

        yield return StartCoroutine(ResourceHelper.LoadVillainStartOfGameTextureAsync(this, villainTexture, _card.ParentDeck.Identifier, characterIdentifier:_promoIdentifier, isEffects:false));
        yield return StartCoroutine(ResourceHelper.LoadVillainStartOfGameTextureAsync(this, villainEffectsTexture, _card.ParentDeck.Identifier, characterIdentifier:_promoIdentifier, isEffects:true));

		yield return StartCoroutine(HOTween.To(villainTexture.transform, 3, new TweenParms().Prop("localPosition", targetLocation).Ease(EaseType.EaseOutCubic)).WaitForCompletion());
	}
}
