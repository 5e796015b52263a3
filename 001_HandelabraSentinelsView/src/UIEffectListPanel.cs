/*
 * Fills an NGUI table with one row per effect, either across the whole game (Show) or only for
 * effects tied to one card (ShowForCard). Both paths first call Clear, which destroys the old rows
 * and creates a fresh _currentEntries list. Status effects go through AddStatusEffectEntries,
 * while special strings go straight to AddEntry. AddEntry instantiates the prefab, anchors it
 * inside EffectListContainer, optionally prefixes a title from GetTitle, and records the row.
 * Because AddEntry writes to _currentEntries, Clear must have run before any row is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIEffectListPanel : MonoBehaviour
	{
		public GameObject EffectListContainer;
		public UITable Table;
		public Transform EffectEntryPrefab;

		[NonSerialized]
		private List<UIEffectEntry> _currentEntries;
		
		public void Clear()
		{
			// Each child is unparented before Destroy because Destroy only takes effect at the end
			// of the frame; while the child is still attached, childCount would never drop and the
			// loop would not end.
			while (Table.transform.childCount > 0)
			{
				Transform t = Table.transform.GetChild(0);
				t.parent = null;
				Destroy(t.gameObject);
			}

			_currentEntries = new List<UIEffectEntry>();
			Table.repositionNow = true;
		}

		public void Show()
		{
			Clear();
			gameObject.SetActive(true);

			GameController gc = UIGameView.Instance.GameController;
			// Every controller's effect is passed unfiltered, and AddStatusEffectEntries drops
			// hidden ones; these rows get no title prefix and stay clickable.
			IEnumerable<StatusEffect> statusEffects = gc.StatusEffectControllers.Select(sec => sec.StatusEffect);
			AddStatusEffectEntries(statusEffects, false);

			// Add the special strings
			IEnumerable<SpecialString> specialStrings = gc.GetSpecialStringsForEffectsList();
			foreach (SpecialString ss in specialStrings)
			{
				Card c = ss.CardSource != null ? ss.CardSource.CardController.Card : null;
				// Special strings whose source card is in a closed hand view are skipped, while
				// strings with no source card are always shown; kept rows get a title prefix and
				// cannot be clicked.
				if (ss.CardSource == null || !MultiplayerManager.IsClosedHandView(ss.CardSource.Card))
				{
					AddEntry(c, ss.GeneratedString(), true, false);
				}
			}

			// We didn't find anything
			if (_currentEntries.Count() == 0) 
			{
				// The placeholder row is added only when neither loop added anything, so it never
				// appears beside real effects.
				AddEntry(null, "No effects in play", allowClick: false);
			}
			Table.repositionNow = true;
		}

		public void ShowForCard(Card card) 
		{
			Clear();
			gameObject.SetActive(true);

			GameController gc = UIGameView.Instance.GameController;
			// Only effects accepted by the card predicate are kept; rows get titles and are not
			// clickable.
			IEnumerable<StatusEffect> statusEffects = gc.StatusEffectControllers.Where(GetStatusEffectsRelatedToCardCriteria(card))
				.Select(sec => sec.StatusEffect);
			AddStatusEffectEntries(statusEffects, true, card, false);

			CardController cc = gc.FindCardController(card);
			// Special strings are read only when the card has a controller in the game.
			if (cc != null)
			{
				// Add the special strings
				IEnumerable<SpecialString> specialStrings = UIGameView.Instance.GameController.GetSpecialStringsForCard(card);
				foreach (SpecialString ss in specialStrings)
				{
					Card c = ss.CardSource != null ? ss.CardSource.CardController.Card : null;

					// Add titles to the text if it's not from the card itself.
					bool isNotFromCard = ss.CardSource == null || ss.CardSource.Card != card;
					AddEntry(c, ss.GeneratedString(), false, isNotFromCard);
				}
			}
			Table.repositionNow = true;
		}

		/// <summary>
		/// Gets the status effects related to card criteria.
		/// </summary>
		/// <returns>The status effects related to card criteria.</returns>
		/// <param name="card">The card to check against.</param>
		private Func<StatusEffectController, bool> GetStatusEffectsRelatedToCardCriteria(Card card)
		{
			// Checks run in order and the first match returns true: prevent-phase effects are
			// always rejected, then the card source is compared, then damage source and target
			// criteria, and last the redirect target.
			return sec =>
			{
				StatusEffect se = sec.StatusEffect;

				// Hide any preventPhaseAction effects; they're visible to the
				// players, since it's frequently important for understanding
				// board state, but we don't really need them on the card view.
				if (se is PreventPhaseActionStatusEffect) { return false; }

				// Card source
				if (se.CardSource == card) { Debug.Log("The cardsource of '" + se + "' is " + card.Title); return true; }
				if (se is DealDamageStatusEffect)
				{
					DealDamageStatusEffect ddse = se as DealDamageStatusEffect;
					// The criteria expression is invoked only when criteria are set, so an empty
					// criterion never matches.
					if (ddse.SourceCriteria.HasCriteria)
					{
						if (ddse.SourceCriteria.GetExpression().Invoke(card)) { Debug.Log("The source criteria of '" + se + "' is " + card.Title); return true; }
					}
					if (ddse.TargetCriteria.HasCriteria)
					{
						if (ddse.TargetCriteria.GetExpression().Invoke(card)) { Debug.Log("The target criteria of '" + se + "' is " + card.Title); return true; }
					}

					// Redirect Target
					if (ddse is RedirectDamageStatusEffect)
					{
						if ((ddse as RedirectDamageStatusEffect).RedirectTarget == card) { Debug.Log("The redirect target of '" + se + "' is " + card.Title); return true; }
					}
				}

				// Not any of the conditions we're aware of.
				Debug.Log(card.Title + " does not match status effect " + se);
				return false;
			};
		}

		private void AddStatusEffectEntries(IEnumerable<StatusEffect> statusEffects, bool includeTitles, Card cardContext = null, bool allowClick=true)
		{
			foreach (StatusEffect se in statusEffects)
			{
				// If there aren't any uses left, don't show it.
				bool show = true;
				// A null NumberOfUses means there is no limit and the effect is shown; a value of
				// 0 hides it.
				if (se is PreventPhaseActionStatusEffect || (se.NumberOfUses != null && se.NumberOfUses < 1)) { show = false; }
				if (show)
				{
					string text = se.ToString();

					AddEntry(se.CardSource, text, allowClick: allowClick, includeTitles: includeTitles);
				}
			}
		}

		private UIEffectEntry AddEntry(Card card, string description, bool allowClick = true, bool includeTitles = false)
		{
			Transform entry = (Transform)Instantiate(EffectEntryPrefab);
			// Parenting the row under the table is what lets Clear find and destroy it later.
			entry.parent = Table.transform;
			entry.localScale = Vector3.one;

			// Tells NGUI that the widgets' parent changed, so they look up their panel again after
			// reparenting.
			NGUITools.MarkParentAsChanged(entry.gameObject);

			UIWidget widget = entry.GetComponent<UIWidget>();
			// The left edge sits 15 px inside the container's left side and the right edge sits 15
			// px inside its right side, so each row is the container's width minus 30.
			widget.leftAnchor.target = EffectListContainer.transform;
			widget.leftAnchor.relative = 0.0f;
			widget.leftAnchor.absolute = 15;
			widget.rightAnchor.target = EffectListContainer.transform;
			widget.rightAnchor.relative = 1.0f;
			widget.rightAnchor.absolute = -15;
			widget.ResetAndUpdateAnchors();

			UIEffectEntry auTracker = entry.GetComponent<UIEffectEntry>();
			auTracker.AssociatedCard = card;
			if (includeTitles && card != null)
			{
				description = GetTitle(card) + description;
			}
			auTracker.DescriptionLabel.text = description;
			auTracker.DescriptionLabel.UpdateNGUIText();

			// Anchors are updated again after the label text changes, so the row fits its new
			// content.
			widget.ResetAndUpdateAnchors();

			_currentEntries.Add(auTracker);

			// Enable/Disable the Collider and UIButton
			auTracker.Button.enabled = allowClick;
			auTracker.GetComponent<Collider>().enabled = allowClick;

			auTracker.Show();

			return auTracker;
		}

		private string GetTitle(Card card)
		{
			string title = card.Title;
			// For example, a hero character card titled "A" whose first Body line is "B" gives
			// "A's B: ", a card without a body prefix gives "A: ", and an empty title with a body
			// gives "B: ".
			if (card.IsHero && card.IsCharacter && card.Definition.Body.FirstOrDefault() != null)
			{
				if (title != string.Empty)
				{
					title += "'s ";
				}
				title += card.Definition.Body.FirstOrDefault();
			}
			// The colon is added only when there is some title text, so an empty result adds
			// nothing to the description.
			if (title != string.Empty)
			{
				title += ": ";
			}

			return title;
		}
	}
}
