using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class GreaseMonkeyFistCardController : StyleCardController
	{
		public GreaseMonkeyFistCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			// Fast coroutines are turned off while pretending, so damage previews run the
			// type-change selection the same way real damage does.
			AllowFastCoroutinesDuringPretend = false;
		}

		public override void AddTriggers()
		{
			// The type change and the +1 increase both key on damage from the character card, so
			// damage from other cards of this hero is untouched.
			AddTrigger(new ChangeDamageTypeTrigger(GameController, (DealDamageAction dd) => dd.DamageSource == CharacterCard, SelectDamageTypeForDealDamageAction, new List<TriggerType>() { TriggerType.ChangeDamageType }, null, cardSource: this.GetCardSource()));
			AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard, 1);
		}
	}	
}
