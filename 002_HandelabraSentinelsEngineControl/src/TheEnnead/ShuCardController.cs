using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class ShuCardController : EnneadGodCharacterCardController
	{
		public ShuCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// Elements and Sun share one action: every non-hero target, environment ones included,
			// regains 1 HP.
			base.AddSymbolAction(s => s == Elements || s == Sun, () => base.GainHP(base.DecisionMaker, c => !c.IsHero, 1), new []{ TriggerType.GainHP, TriggerType.EnneadElementsEffect, TriggerType.EnneadSunEffect });
		}

		public override void AddSideTriggers()
		{
			// While not flipped, immune to melee and projectile damage
			if (!this.Card.IsFlipped)
			{
				// The immunity covers only Shu and only melee or projectile damage, and only while
				// the card is not flipped.
				AddSideTrigger(base.AddImmuneToDamageTrigger(dd => dd.Target == base.Card && (dd.DamageType == DamageType.Melee || dd.DamageType == DamageType.Projectile)));
			}

			base.AddSideTriggers();
		}

		// Survival ability: At the start of the villain turn, Shu plays the top card of the environment deck.
		protected override ITrigger AddIncapacitatedTrigger()
		{
			return base.AddStartOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => PlayTheTopCardOfTheEnvironmentDeckWithMessageResponse(p), TriggerType.PlayCard);
		}
	}
}
