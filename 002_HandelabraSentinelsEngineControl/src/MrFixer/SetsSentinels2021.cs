/*
 * Two card controllers and a location-choice decision. Harmony adds 1 to damage dealt by its
 * hero's character card whenever at least one tool and at least one style card are in play.
 * Meditation, when played, searches its hero's deck and trash for a style card.
 * SelectLocationDecision holds a fixed list of LocationChoice values and records the one picked by
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class HarmonyCardController : CardController
	{
		public HarmonyCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// Shows the current counts of tools and styles in play, the two conditions the damage
			// trigger checks.
			SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsTool, "tool", useCardsSuffix: true, plural: false));
			SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsStyle, "style", useCardsSuffix: true, plural: false));
		}

		public override IEnumerator Play()
		{
			// Playing the card does nothing itself; its effect comes from the trigger added in
			// AddTriggers.
			yield return null;
			yield break;
		}

		public override void AddTriggers()
		{
			// Cards are counted from anywhere in play, not just this hero's; for example, one tool
			// and zero styles gives no increase.
			AddIncreaseDamageTrigger(dd => dd.DamageSource == CharacterCard && GameController.FindCardsWhere(c => c.IsInPlay && c.IsTool, true).Count() > 0 && GameController.FindCardsWhere(c => c.IsInPlay && c.IsStyle, true).Count() > 0, 1);
		}
	}

	public class MeditationCardController : CardController
	{
		public MeditationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			SpecialStringMaker.ShowNumberOfCardsAtLocations(() => new[] { TurnTaker.Trash, TurnTaker.Deck }, new LinqCardCriteria(c => c.IsStyle, "style", useCardsSuffix: true, plural: false));
		}

		public override IEnumerator Play()
		{
			IEnumerator coroutine = this.SearchForCards(this.HeroTurnTakerController, searchDeck: true, searchTrash: true, 1, 1, new LinqCardCriteria(c => c.IsStyle, "style"), true, true, false, false);

			// Runs the search through Unity when enabled, otherwise runs it to completion
			// synchronously before yielding.
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
			else
			{
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			yield break;
		}
	}
}

namespace Handelabra.Sentinels.Engine.Controller
{
	public struct LocationChoice
	{
		public Location Location;
		public bool? ToBottom;

		public LocationChoice(Location location, bool? toBottom = null)
		{
			this.Location = location;
			this.ToBottom = toBottom;
		}

		public override string ToString()
		{
			return Location.GetFriendlyName();
		}
	}

	public class SelectLocationDecision : DecisionBase
	{
		public LocationChoice SelectedLocation { get; set; }

		public IEnumerable<LocationChoice> Choices { get; private set; }

		public override bool Completed
		{
			get
			{
				// A default LocationChoice has a null Location, so a new decision is incomplete
				// until a real choice is stored.
				return this.SelectedLocation.Location != null;
			}
		}

		public override bool IsOptional
		{
			get
			{
				return false;
			}
		}

		public SelectLocationDecision(GameController gameController, HeroTurnTakerController hero, IEnumerable<LocationChoice> choices, SelectionType selectionType, CardSource cardSource = null)
			: base(gameController, hero, cardSource, null, null)
		{
			this.Choices = choices;
			this.AllowAutoDecide = false;
			this.SelectionType = selectionType;
		}

		public override void ChooseIndex(int index)
		{
			// An out-of-range index, such as 5 with three choices, stores the default choice,
			// leaving Completed false.
			this.SelectedLocation = this.Choices.ElementAtOrDefault(index);
		}
	}
}
