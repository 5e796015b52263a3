using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class OsirisCardController : EnneadGodCharacterCardController
	{
		public OsirisCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// The Ankh response runs two steps in sequence, so it lists both trigger types it can
			// cause.
			base.AddSymbolAction(s => s == Ankh, () => this.DiscardAndDamageResponse(), new []{ TriggerType.DiscardCard, TriggerType.DealDamage });
		}

		// When ankh is used, each player discards a card and each active hero deals themselves 1 psychic damage.
		private IEnumerator DiscardAndDamageResponse()
		{
			// Each player discards 1 card.
			IEnumerator coroutine = base.EachPlayerDiscardsCards(1, 1);

			// The discards must finish before the damage step starts, because both branches run
			// each coroutine to the end in order.
			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine);
			} else {
				GameController.ExhaustCoroutine(coroutine);
			}

			// Each active hero deals themselves 1 psychic damage.
			IEnumerator coroutine2 = base.SelectTurnTakersAndDoAction(
				base.DecisionMaker,
				new LinqTurnTakerCriteria(tt => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame, "active heroes"),
				SelectionType.DealDamageSelf,
				tt => base.DealDamage(tt.CharacterCard, tt.CharacterCard, 1, DamageType.Psychic), 
				allowAutoDecide: true
			);

			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine2);
			} else {
				GameController.ExhaustCoroutine(coroutine2);
			}

			yield break;
		}
	

		// Survival ability: At the start of the villain turn, Osiris destroys the non-character target with the lowest HP.
		protected override ITrigger AddIncapacitatedTrigger()
		{
			return base.AddStartOfTurnTrigger(base.TurnTaker, this.DestroyTargetWithLowestHPResponse, TriggerType.DestroyCard);
		}

		private IEnumerator DestroyTargetWithLowestHPResponse(PhaseChangeAction p)
		{
			List<Card> storedResults = new List<Card>();

			// Osiris destroys a target with the lowest HP.
			IEnumerator coroutine = base.FindTargetWithLowestHitPoints(1, (Card c) => !c.IsCharacter, storedResults);
			
			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine);
			} else {
				GameController.ExhaustCoroutine(coroutine);
			}

			// If a card was found
			if (base.DidFindCard(storedResults))
			{
				// If several cards tie for lowest HP, only the first result is destroyed.
				var cardToDestroy = storedResults.First();

				// Osiris destroys X!
				coroutine = base.DestroyCard(cardToDestroy, false, null, base.Card.Title + " destroys " + cardToDestroy.Title + "!");
			}
			else
			{
				// With no non-character target in play, a low-priority message is shown in place
				// of the destroy.
				coroutine = base.SendMessage("There are no non-character cards in play for " + base.Card.Title + " to destroy.", Priority.Low, null, true);
			}

			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine);
			} else {
				GameController.ExhaustCoroutine(coroutine);
			}

			yield break;
		}
	}
}
