/*
 * Shows help pages inside a panel. Awake builds a HelpDataModel from the attached JSON asset, and
 * every public show method resolves a HelpPage and passes it to the private ShowPage. That method
 * replaces the previous page prefab with one loaded from Resources by section and page identifier,
 * translates its labels and anchors it inside the first child sprite using the padding fields. The
 * current page is remembered so ShowNextPage and ShowPreviousPage can move relative to it, so one
 * of the other show methods must run first.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class HelpPanel : MonoBehaviour
    {
        public TextAsset HelpDataFile;
        public UISprite PageSprite;
        public UILabel CategoryLabel;

        // Offsets to give the pages a margin inside the book
        public int paddingXLeft = 24;
        /// <summary>
        /// Anchor offsets are added to the sprite's matching edge, so the default right edge sits
        /// 24 units left of the sprite's right edge and the bottom 82 units above its bottom.
        /// </summary>
        public int paddingXRight = -24;
        public int paddingYTop = 42;
        public int paddingYBottom = -82;

        [NonSerialized]
		private HelpDataModel _dataModel;
        [NonSerialized]
        private HelpPage _currentPage;

        [NonSerialized]
        private GameObject _helpPrefab;

        [NonSerialized]
        private LocalizerHelper _localizer;

        private void Awake()
        {
            _dataModel = new HelpDataModel(HelpDataFile.text);
            _localizer = new LocalizerHelper("Help");
        }

        private void ShowPage(HelpPage page)
        {
            Analytics.LogHelpPanelShowPage(page);
            // GetComponentInChildren returns the first sprite on this object or its children; the
            // prefab is parented and anchored to it.
            var image = this.GetComponentInChildren<UISprite>();
            CategoryLabel.text = page.Section.Title;
			// A bit painful, but this allows us to prefab out the individual help panels of the help.

			if (_helpPrefab != null)
			{
				Destroy(_helpPrefab);
                _helpPrefab = null;
			}

        	// A page "turns" in section "rules", for example, loads the resource
        	// "Help/help_rules_turns".
        	var helpAsstId = "help_" + page.Section.Identifier + "_" + page.Identifier;

            Debug.Log("ShowPage: " + helpAsstId);

            var helpPrefab = Resources.Load("Help/" + helpAsstId);
            // When no prefab exists the page shows no content, but the category label and the
            // current page are still updated.
            if (helpPrefab != null)
            {
				_helpPrefab = Instantiate(helpPrefab) as GameObject;
				_helpPrefab.transform.parent = image.transform;
				_helpPrefab.transform.position = Vector3.zero;
				_helpPrefab.transform.localScale = Vector3.one;
                var labels = _helpPrefab.GetComponentsInChildren<UILabel>(true); // Grab inactive scripts, too.
                foreach (var label in labels)
                {
                    var translated = _localizer.Translate(label.text);
                    // The label text serves as the translation key; a null or empty result leaves
                    // the original text.
                    if (translated != null && translated != String.Empty)
                    {
                        label.text = translated;
                    }
                }
				// Activated only after its labels have been translated.
				_helpPrefab.SetActive(true);
				// Manually set anchors rather than prefabbing them, because anchors are not available in an unfinished scene
				
				UIWidget uiWidget = _helpPrefab.GetComponent<UIWidget>();
				
				// Set left anchor
				uiWidget.leftAnchor.target = image.transform;
				uiWidget.leftAnchor.absolute = paddingXLeft;

				// Set right anchor
				uiWidget.rightAnchor.target = image.transform;
				uiWidget.rightAnchor.absolute = paddingXRight;

				// Set top anchor
				uiWidget.topAnchor.target = image.transform;
				uiWidget.topAnchor.absolute = paddingYTop;

				// Set bottom anchor
				uiWidget.bottomAnchor.target = image.transform;
				uiWidget.bottomAnchor.absolute = paddingYBottom;
				
				// Applies the new anchors at once instead of waiting for a later update.
				uiWidget.ResetAndUpdateAnchors();
			}
            _currentPage = page;
        }

        public void ShowNextPage()
        {
            // Requires a page to have been shown already, since it navigates from the current
            // page.
            var nextPage = _dataModel.FindNextPage(_currentPage);
            ShowPage(nextPage);
        }

        public void ShowPreviousPage()
        {
            var nextPage = _dataModel.FindPreviousPage(_currentPage);
            ShowPage(nextPage);
        }

        public void ShowFirstPage()
        {
            // The first page of the first section; throws if the model has no sections.
            var section = _dataModel.Sections.First();
            var page = section.Pages.First();
            ShowPage(page);
        }

        /// <summary>
        /// A section or page that is not found is logged, and the current page stays as it was.
        /// </summary>
        public void ShowPage(string sectionId, string pageId)
        {
            var section = _dataModel.Sections.FirstOrDefault(s => s.Identifier == sectionId);

            if (section != null)
            {
                var page = section.Pages.FirstOrDefault(p => p.Identifier == pageId);

                if (page != null)
                {
                    ShowPage(page);
                }
                else
                {
                    Debug.LogError("Could not find page " + pageId);
                }
            }
            else
            {
                Debug.LogError("Could not find section " + sectionId);
            }
        }

        public void ShowSection(string sectionId)
        {
            var section = _dataModel.Sections.FirstOrDefault(s => s.Identifier == sectionId);

            if (section != null)
            {
                // Shows the section's first page; an empty section is logged as an error.
                var page = section.Pages.FirstOrDefault();

                if (page != null)
                {
                    ShowPage(page);
                }
                else
                {
                    Debug.LogError("Could not find page");
                }
            }
            else
            {
                Debug.LogError("Could not find section " + sectionId);
            }
        }
    }
}
