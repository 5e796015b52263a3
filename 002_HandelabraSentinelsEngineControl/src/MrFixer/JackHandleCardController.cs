/*
 * A tool card that replaces each damage the hero's character card would deal, and each target
 * choice for such damage, with damage to all non-hero targets. The response cancels the original
 * action and announces the change. Outside pretend and preview runs, it then deals the same
 * amount, type and irreducibility to every non-hero target. RespondingToCardSource tags the
 * replacement damage so that both triggers skip it and the response never catches its own damage.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class JackHandleCardController : ToolCardController
	{
		/// <summary>
		/// Holds the card source of the replacement damage while that damage runs, and is null
		/// otherwise. Both trigger conditions compare against it.
		/// </summary>
		private CardSource RespondingToCardSource { get; set; }

		public JackHandleCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			AllowFastCoroutinesDuringPretend = false;
		}

		public override void AddTriggers()
		{
			AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.DamageSource == CharacterCard && dd.CardSource != RespondingToCardSource, DealDamageToAllResponse, new TriggerType[] { TriggerType.CancelAction, TriggerType.DealDamage }, TriggerTiming.Before);
			// Catches the target choice for the character card's damage before it resolves, so no
			// single target gets picked.
			AddTrigger<MakeDecisionAction>((MakeDecisionAction d) => d.Decision is SelectTargetDecision && ((d.Decision as SelectTargetDecision).DamageSource == CharacterCard) && (d.CardSource == null || d.CardSource != RespondingToCardSource), (MakeDecisionAction d) => DealDamageToAllResponse(d), new TriggerType[] { TriggerType.CancelAction, TriggerType.DealDamage }, TriggerTiming.Before);
		}

		private IEnumerator DealDamageToAllResponse(GameAction action)
		{
			//cancel the damage
			IEnumerator coroutine = CancelAction(action, isPreventEffect: false);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
				coroutine = SendMessage($"{Card.Title} causes Mr. Fixer to deal damage to all non-hero targets!", Priority.Low, null, true);
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				coroutine = SendMessage($"{Card.Title} causes Mr. Fixer to deal damage to all non-hero targets!", Priority.Low, null, true);
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// Pretend and preview runs stop after the cancel and message, and deal no replacement
			// damage.
			if (!GameController.PretendMode && !GameController.PreviewMode)
			{
				//get the damage action details...
				DealDamageAction dd;
				if (action is DealDamageAction)
				{
					dd = (DealDamageAction)action;
				}
				else
				{
					// For a decision trigger, the damage details come from the damage action
					// attached to the target selection.
					dd = ((action as MakeDecisionAction).Decision as SelectTargetDecision).DealDamageAction;
				}

				//do the damage
				CardSource respondingToCardSource = new CardSource(CharacterCardController);
				// The same source goes into OverrideNextCardSource and the field, so the
				// DealDamage below carries it and the triggers' inequality checks exclude it.
				OverrideNextCardSource = respondingToCardSource;
				RespondingToCardSource = respondingToCardSource;
				coroutine = DealDamage(CharacterCard, c => !c.IsHero, dd.DynamicAmount, dd.DamageType, dd.IsIrreducible, false);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}

				// Cleared after the damage so that the next damage from the character card is
				// replaced again.
				RespondingToCardSource = null;
			}
		}
	}
}
