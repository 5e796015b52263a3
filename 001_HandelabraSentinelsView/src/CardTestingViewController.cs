/*
 * Builds a throwaway game from every known deck and renders any one of its cards as a view that
 * can be inspected, scaled, flipped, hit with damage effects and saved to image files. Awake hands
 * the inspector-assigned prefabs to the card view and body factories, Start builds the Game and
 * GameController, and every later display goes through CreateCard, which looks the typed
 * identifier up in that controller. The current full and small views are held in fields, so each
 * new card first destroys the previous pair. The chosen identifier and scale are stored in
 * PlayerPrefsX and restored on the next Start.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public class CardTestingViewController : MonoBehaviour
    {
        public UIPanel parentPanel;
        public UIPanel smallParentPanel;
        public UIInput identifierInput;
        public UISlider scaleSlider;

        public UIToggle smallCardGridToggle;
        public UIToggle flippedToggle;
        public UICardLocationTable smallCardTable;

        public UISprite backgroundSprite;

        public Camera activeCamera;
        // Card prefabs.
        public Transform FullHeroCharacterCardPrefab;
        public Transform FullHeroCardPrefab;
        public Transform FullVillainCharacterCardPrefab;
        public Transform FullVillainCardPrefab;
        public Transform FullEnvironmentCardPrefab;
        public Transform SmallHeroCardPrefab;
        public Transform SmallHeroHPCardPrefab;
        public Transform SmallVillainCardPrefab;
        public Transform SmallVillainHPCardPrefab;
        public Transform SmallEnvironmentCardPrefab;
        public Transform SmallEnvironmentHPCardPrefab;
        public Transform SmallCharacterHPCardPrefab;
        // Body item prefabs
        public Transform AbilityCardBodyItemPrefab;
        public Transform PowerCardBodyItemPrefab;
        public Transform CardBodyBoxPrefab;
        public Transform HeroCardBodyBoxPrefab;
        public Transform SmallCardFlippedPrefab;

        /// <summary>
        /// Created in Start; CreateCard, both random pickers and the capture coroutine all look
        /// cards up through it.
        /// </summary>
        [NonSerialized]
        private GameController GameController;

        /// <summary>
        /// The views currently shown, kept so DestroyCard can remove them before the next card is
        /// built; cards placed in the small grid are not stored here.
        /// </summary>
        [NonSerialized]
        private GameObject fullCardObject;
        [NonSerialized]
        private GameObject smallCardObject;

        /// <summary>
        /// One generator shared by both random pickers.
        /// </summary>
        private System.Random _rng = new System.Random();

        /// <summary>
        /// The damage effect last started, which ShowDamageEffect hides before adding another.
        /// </summary>
        private UIDamageEffect activeEffect;
        /// <summary>
        /// Cleared by SuperCapture so CreateCard skips the full view; nothing in this class sets it
        /// back to true.
        /// </summary>
        private bool _showFullCard = true;

        /// <summary>
        /// Runs before Start, so the factories already hold their prefabs when Start rebuilds a
        /// saved card.
        /// </summary>
        void Awake()
        {
            UICardViewFactory.FullHeroCardPrefab = FullHeroCardPrefab;
            UICardViewFactory.FullHeroCharacterCardPrefab = FullHeroCharacterCardPrefab;
            UICardViewFactory.FullVillainCardPrefab = FullVillainCardPrefab;
            UICardViewFactory.FullVillainCharacterCardPrefab = FullVillainCharacterCardPrefab;
            UICardViewFactory.FullEnvironmentCardPrefab = FullEnvironmentCardPrefab;
            UICardViewFactory.SmallHeroCardPrefab = SmallHeroCardPrefab;
            UICardViewFactory.SmallHeroHPCardPrefab = SmallHeroHPCardPrefab;
            UICardViewFactory.SmallVillainCardPrefab = SmallVillainCardPrefab;
            UICardViewFactory.SmallVillainHPCardPrefab = SmallVillainHPCardPrefab;
            UICardViewFactory.SmallEnvironmentCardPrefab = SmallEnvironmentCardPrefab;
            UICardViewFactory.SmallEnvironmentHPCardPrefab = SmallEnvironmentHPCardPrefab;
            UICardViewFactory.SmallCharacterHPCardPrefab = SmallCharacterHPCardPrefab;
            UICardViewFactory.SmallCardFlippedPrefab = SmallCardFlippedPrefab;

            UICardBodyFactory.AbilityCardBodyItemPrefab = AbilityCardBodyItemPrefab;
            UICardBodyFactory.PowerCardBodyItemPrefab = PowerCardBodyItemPrefab;
            UICardBodyFactory.CardBodyBoxPrefab = CardBodyBoxPrefab;
            UICardBodyFactory.HeroCardBodyBoxPrefab = HeroCardBodyBoxPrefab;
        }

        void Start()
        {
            // Villains first, as in any game: some hero cards look up the villain when they are made.
            IEnumerable<string> IDs = DLCHelper.AllDeckIdentifiers.OrderBy(id => !DeckDefinition.AvailableVillains.Contains(id));

            // The ordering above sorts false before true, so ids listed in AvailableVillains come
            // first; ids [heroA, villainB, envC] become villainB, heroA, envC, the rest keeping
            // their relative order because OrderBy is stable.
            Debug.Log("Identifiers are " + IDs.ToRecursiveString(", "));

            // Create a game with all the available decks
            Game myGame = new Game(IDs);

            Debug.Log("Game is " + myGame);
    
            // Create the game controller, which will create all the card controllers
            GameController = new GameController(myGame);

            Debug.Log("Game controller is " + GameController);

            // The scale is restored before the identifier because CreateCard ends in ScaleChanged,
            // which applies the slider value and writes it back to PlayerPrefsX; in the other
            // order the card would get the default scale and overwrite the stored one.
            if (PlayerPrefsX.HasKey("CardTestingScale"))
                scaleSlider.value = PlayerPrefsX.GetFloat("CardTestingScale");
            if (PlayerPrefsX.HasKey("CardTestingIdentifier"))
            {
                identifierInput.value = PlayerPrefsX.GetString("CardTestingIdentifier");
                CreateCard();
            }
        }

        private void Update()
        {

        }

        /// <summary>
        /// Hands each tracked view back to the factory and clears its field, so calling this twice
        /// or with nothing shown does nothing.
        /// </summary>
        private void DestroyCard()
        {
            if (fullCardObject != null)
            {
                UICardViewFactory.DestroyCardView(fullCardObject.GetComponent<UICardView>());
                fullCardObject = null;
            }
            
            if (smallCardObject != null)
            {
                UICardViewFactory.DestroyCardView(smallCardObject.GetComponent<UICardView>());
                smallCardObject = null;
            }
        }

        /// <summary>
        /// Excludes the card already named in the input so the pick differs from the current one,
        /// then shows it through CreateCard.
        /// </summary>
        public void RandomCard()
        {
            Card card = GameController.GetAllCards().Where(c => c.Identifier != identifierInput.value).TakeRandom(1, _rng).First();
            identifierInput.value = card.Identifier;
            CreateCard();
        }

        /// <summary>
        /// Same as RandomCard but limited to character cards.
        /// </summary>
        public void RandomCharacterCard()
        {
            Card card = GameController.GetAllCards().Where(c => c.IsCharacter && c.Identifier != identifierInput.value).TakeRandom(1, _rng).First();
            identifierInput.value = card.Identifier;
            CreateCard();
        }

        /// <summary>
        /// Removes the previous views first, then builds from the typed identifier either one small
        /// card added to the grid, or a full card plus a small preview.
        /// </summary>
        public void CreateCard()
        {
            DestroyCard();

            var identifier = identifierInput.value;
            Debug.Log("Creating card " + identifier);
            // Returns before any lookup; the old views are already gone, so the panels stay empty.
            if (identifier == null)
            {
                Debug.LogError("Identifier is null!");
                return;
            }

            var cardController = GameController.FindCardController(identifier);
            if (cardController == null)
            {
                Debug.LogError("Could not find card controller!");
                return;
            }
            Card card = cardController.Card;

            bool flip = false;
            // Character cards are flipped on the game's Card object itself, so the change is in
            // the model the views are built from; other cards are left unchanged and only their
            // full view is turned round below.
            if (flippedToggle.value)
            {
                if (card.IsCharacter)
                {
                    // Flip the card back and remove the active target.
                    card.SetFlipped(true);

                    // If the card is a hero card, it retains the extra "hit point" directly behind it even when flipped.
                    if (card.IsHero)
                    {
                        card.RemoveTarget();
                    }
                }
                else
                {
                    // Rotate the card 180 degrees for non-character cards.
                    flip = true;
                }
            }

            // Saved only after the lookup succeeded, so Start restores only an identifier that
            // once resolved.
            PlayerPrefsX.SetString("CardTestingIdentifier", identifierInput.value);
            // Grid mode: the new card joins the table and is not tracked in a field, so
            // DestroyCard leaves it; RemoveOnClick lets a click remove it, and repositionNow asks
            // the table to lay its cards out again. The rotation for flipped non-character cards
            // is not applied here.
            if (smallCardGridToggle.value)
            {
                var cardObject = UICardViewFactory.CreateCard(card, UICardViewFactory.CardType.SmallCard, smallCardTable.gameObject);
                Debug.Log("Object is active: " + cardObject.activeSelf + " in hierarchy: " + cardObject.activeInHierarchy);
                var removeOnClick = cardObject.AddMissingComponent<RemoveOnClick>();
                removeOnClick.objectToRemove = cardObject.transform;
                smallCardTable.repositionNow = true;
            }
            else
            {
                if (_showFullCard)
                {
                    UIDepthManagedDragDropContainer depthManagedContainer = parentPanel.GetComponent<UIDepthManagedDragDropContainer>();

                    // Start "toggle stack" tests at depth 0.
                    depthManagedContainer.topDepth = 0;

                    fullCardObject = UICardViewFactory.CreateCard(card, UICardViewFactory.CardType.FullCard, parentPanel.gameObject);
                    var uiCardView = fullCardObject.GetComponent<UICardView>();
                    uiCardView.AllowToggleHPDisplay = true;
    
                    // Get the container to manage the item's depth.
                    depthManagedContainer.AddDepthManagedItemToTop(fullCardObject);

                    // Turns the full view about the vertical axis so its back faces the camera.
                    if (flip)
                    {
                        uiCardView.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
                    }
                    // Applies the current slider value to the new full view.
                    ScaleChanged();
                }

                smallCardObject = UICardViewFactory.CreateCard(card, UICardViewFactory.CardType.SmallCard, smallParentPanel.gameObject);
                var smallCardView = smallCardObject.GetComponent<UICardView>();
                // Tints the page background to match the small card's front sprite.
                backgroundSprite.color = smallCardView.CardFrontSide.GetComponent<UISprite>().color;
            }
        }

        /// <summary>
        /// Scales only x and y so the card stays flat; the value is saved even when no full card is
        /// shown.
        /// </summary>
        public void ScaleChanged()
        {
            if (fullCardObject != null)
            {
                fullCardObject.transform.localScale = new Vector3(scaleSlider.value, scaleSlider.value, 1);
            }

            PlayerPrefsX.SetFloat("CardTestingScale", scaleSlider.value);
        }

        /// <summary>
        /// The effect becomes a child of the full card view, so a full card must be on screen; the
        /// previous effect is hidden first so only one plays at a time.
        /// </summary>
        public void ShowDamageEffect(GameObject damageEffectPrefab)
        {
            if (activeEffect != null)
            {
                activeEffect.gameObject.SetActive(false);
                DestroyObject(activeEffect);
            }

            GameObject effect = NGUITools.AddChild(fullCardObject, damageEffectPrefab);
            effect.SetActive(true);
            activeEffect = effect.GetComponent<UIDamageEffect>();

            StartCoroutine(activeEffect.Play(false));
        }

        /// <summary>
        /// Renders the camera into a screen-sized RenderTexture, copies a 128-pixel square whose
        /// corner sits at the full card texture's screen position, and writes it as a quality-50
        /// JPEG under persistentDataPath.
        /// </summary>
        public void TestAvatarCapture()
        {
            if (fullCardObject != null)
            {
                UICardView cardView = fullCardObject.GetComponent<UICardView>();
                UITexture texture = cardView.FullCardTexture;
                int resWidth = 128;
                int resHeight = 128;
                string filename = Application.persistentDataPath + "/" + "AvatarTest" + ".jpg";
                
                Vector3 pos = texture.anchorCamera.WorldToScreenPoint(texture.transform.position);
                float x = pos.x;
                float y = pos.y;
                Debug.Log("Position is " + pos);

                RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
                activeCamera.targetTexture = rt;
                Texture2D screenShot = new Texture2D(resHeight, resHeight, TextureFormat.RGB24, false);
                activeCamera.Render();
                // ReadPixels copies from RenderTexture.active, so rt is made active right before
                // it; the camera target and active texture are then cleared so later rendering
                // goes back to the screen.
                RenderTexture.active = rt;
                screenShot.ReadPixels(new Rect(x, y, resWidth, resHeight), 0, 0);
                activeCamera.targetTexture = null;
                RenderTexture.active = null;
                Destroy(rt);
                byte[] bytes = screenShot.EncodeToJPG(50);
                System.IO.File.WriteAllBytes(filename, bytes);
                Debug.Log(string.Format("Took screenshot to: {0}", filename));
            }
        }

        /// <summary>
        /// With the full view off, each CreateCard in the coroutine builds only the small card
        /// under smallParentPanel, unless the grid toggle is on.
        /// </summary>
        public void SuperCapture()
        {
            _showFullCard = false;
            StartCoroutine(SuperCaptureTime());
        }

        private IEnumerator SuperCaptureTime()
        {
            // Only turn takers whose deck has no expansion identifier are captured; each card
            // GetAllCards(true) returns gets one PNG named after the turn taker and card
            // identifiers.
            foreach (TurnTaker tt in GameController.Game.TurnTakers.Where(t => t.DeckDefinition.ExpansionIdentifier == null))
            {
                foreach (var card in tt.GetAllCards(true))
                {
                    string identifier = card.Identifier;
                    identifierInput.value = identifier;
                    
                    string filename = Application.persistentDataPath + "/" + "Capture-" + tt.Identifier + "-" + identifier + ".png";
                    // CreateCard also stores this identifier, so after a run the last captured
                    // card is the one Start restores.
                    CreateCard();

                    // Prepare for Capture! Eeeeeeeeeeeeeeeeeeee.
                    yield return new WaitForEndOfFrame();
                        
                    // The wait above lets the new view be laid out before the camera renders it;
                    // this fixed rectangle is then cut from the screen-sized render.
                    int resWidth = 140;
                    int resHeight = 150;
                    int x = 80;
                    int y = 345;
                            
                    RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
                    activeCamera.targetTexture = rt;
                    Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
                    activeCamera.Render();
                    RenderTexture.active = rt;
                    screenShot.ReadPixels(new Rect(x, y, resWidth, resHeight), 0, 0);
                    activeCamera.targetTexture = null;
                    RenderTexture.active = null;
                    Destroy(rt);
                    byte[] bytes = screenShot.EncodeToPNG();
                    System.IO.File.WriteAllBytes(filename, bytes);
                    Debug.Log(string.Format("Took screenshot to: {0}", filename));

                    // Gives one more frame before the next card replaces this one.
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
