/*
 * A style card that lets the hero redirect damage of 1 or 2 dealt to their character card, once
 * per turn. A per-turn card property under REDIRECTED_KEY records that the chance has been used.
 * The trigger checks the property and the response sets it. Play also sets it up front if such
 * damage has already landed this turn, so the card gives no redirect for damage taken before it
 * entered play. The status text reads the same property.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class DrivingMantisCardController : StyleCardController
	{
		/// <summary>
		/// Once this key is set to true this turn, the redirect trigger stops firing.
		/// </summary>
		public const string REDIRECTED_KEY = "RedirectOpportunityPresented";
		public DrivingMantisCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			SpecialString statusModifier = SpecialStringMaker.ShowIfElseSpecialString(() => HasBeenSetToTrueThisTurn(REDIRECTED_KEY), () => Card.Title + " can no longer be used this turn.", () => Card.Title + " has not yet been used this turn.");
			// The used/unused text appears only while the card is in play and not under another
			// card.
			statusModifier.Condition = () => Card.IsInPlayAndNotUnderCard;
		}

		public override IEnumerator Play()
		{
			// If Mr. Fixer was already dealt 1 or 2 damage this turn, the redirect counts as used.
			if (HasBeenDealtDamageThisTurn(e => e.TargetCard == CharacterCard && e.Amount > 0 && e.Amount <= 2))
			{
				// For example, 2 damage to the character card earlier this turn sets the flag and
				// turns the redirect off. Earlier damage of 3 would not count.
				SetCardPropertyToTrueIfRealAction(REDIRECTED_KEY);
			}

			IEnumerator coroutine = base.Play();
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
			yield return null;
		}

		public override void AddTriggers()
		{
			// Fires before damage of 1 or 2 to the character card. Damage of 0, or of 3 or more,
			// never qualifies.
			this.AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.Target == CharacterCard && dd.Amount > 0 && dd.Amount <= 2 && !HasBeenSetToTrueThisTurn(REDIRECTED_KEY), RedirectThisDamageResponse, TriggerType.RedirectDamage, TriggerTiming.Before);
		}

		private IEnumerator RedirectThisDamageResponse(DealDamageAction dd)
		{
			// The flag is set before the choice, so the chance counts as used even if the player
			// declines the optional redirect.
			SetCardPropertyToTrueIfRealAction(REDIRECTED_KEY);
			IEnumerator coroutine = SelectTargetAndRedirectDamage(dd, c => true, optional: true);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
		}
	}
}
