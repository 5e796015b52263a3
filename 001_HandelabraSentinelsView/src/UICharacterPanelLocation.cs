/*
 * Sets up one character's panel area in the game view: it holds the widgets where the panel's HUD,
 * icons, card area and piles are placed, and fills in the parts built at run time. Awake derives a
 * deck position from the discard pile widget when one is assigned. ConfigureForHero is called
 * later with a hero to pick its logo sprite and, in a multiplayer room, to build the player marker
 * once and label it for that hero.
 */
using UnityEngine;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.View;


namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Unity adds a UIWidget along with this component, so the panel always has widget bounds for
    /// the player marker to anchor to.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public class UICharacterPanelLocation : MonoBehaviour
    {

        public UIWidget widget;
        public UIWidget cutoutWidget;
        public TargetCutout targetCutout;
        public UICardLocation cardAreaLocation;
        public UIWidget HUDlocation;
        public UIWidget CardsInPlayIconLocation;
        public UIWidget CardsInHandIconLocation;
        public UIWidget HPIconLocation;
        public UIWidget DiscardPileLocation;
        public UIWidget DeckLocation;
        public int targetDepth;
        public bool enableChildBoxCollider;
        public UISprite HeroLogoSprite;
        public UIPlayerMarker PlayerMarker;

        public enum TargetCutout
        {
            VillainCutout,
            HeroCutout,
            None

        }

        void Awake()
        {
            // When a discard pile is present, any DeckLocation set in the inspector is replaced
            // here; without one, DeckLocation keeps what was assigned.
            if (DiscardPileLocation != null)
            {
                GameObject deckLocationObject = new GameObject("DeckLocation");
                deckLocationObject.layer = gameObject.layer;
                deckLocationObject.transform.parent = transform;
                DeckLocation = deckLocationObject.AddComponent<UIWidget>();
                DeckLocation.SetAnchor(DiscardPileLocation.gameObject);
                // Relative values are fractions of the pile's height measured from its bottom
                // edge, so the deck gets the pile's height just below it: with the pile spanning y
                // 0 to 100, the top is 0 - 10 = -10 and the bottom is -100 - 10 = -110.
                DeckLocation.topAnchor.relative = 0;
                DeckLocation.topAnchor.absolute = -10;
                DeckLocation.bottomAnchor.relative = -1;
                DeckLocation.bottomAnchor.absolute = -10;
            }
        }

        // Use this for initialization
        void Start()
        {
            if (DiscardPileLocation != null)
            {

            }
        }

        public void ConfigureForHero(HeroTurnTaker hero, GameObject playerMarkerPrefab)
        {
            // Configure the hero logo sprite
            if (HeroLogoSprite != null && hero.CharacterCard != null)
            {
                // A promo identifier, when present, wins over the base identifier, so promo
                // variants show their own logo sprite.
                HeroLogoSprite.spriteName = hero.CharacterCard.Definition.PromoIdentifier ?? hero.CharacterCard.Definition.Identifier;
                // turn it off until needed
                HeroLogoSprite.enabled = false;
            }

            if (MultiplayerManager.IsInRoom)
            {
                // The marker is built on the first call only; later calls reuse it and just
                // relabel it for the new hero.
                if (PlayerMarker == null)
                {
                    // Add a wrapper so that the marker can go behind cards, but will still show
                    GameObject wrapperObject = NGUITools.AddChild(gameObject);
                    UIPanel panel = wrapperObject.AddComponent<UIPanel>();
                    panel.depth = 100;

                    // Add the marker prefab to the scene
                    GameObject markerObject = NGUITools.AddChild(wrapperObject, playerMarkerPrefab);
                    PlayerMarker = markerObject.GetComponent<UIPlayerMarker>();
                    UIWidget markerWidget = markerObject.GetComponent<UIWidget>();
                    // With zero offsets the marker first spans the whole panel; moving its bottom
                    // edge to 40 below the panel's top leaves it a 40-unit strip along the top.
                    markerWidget.SetAnchor(gameObject, 0, 0, 0, 0);
                    markerWidget.bottomAnchor.relative = 1; // Set bottom anchor. It will be anchored to the top of the card area.
                    markerWidget.bottomAnchor.absolute = -40;
                    // Set up the current position based on the anchors
                    markerWidget.ResetAndUpdateAnchors();
                }

                PlayerMarker.ConfigureWithHeroIdentifier(hero.Identifier);
            }
        }
    }
}
