/*
 * While this card is in play, damage aimed at any hero target except this hero's character card is
 * redirected to that character card, and the card destroys itself at the start of its owner's next
 * turn.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class AlchemicalRedirectionCardController : CardController
	{
		public AlchemicalRedirectionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override void AddTriggers()
        {
            AddRedirectDamageTrigger((DealDamageAction dd) => dd.Target.IsHero && dd.Target != base.CharacterCard, base.CharacterCard, false);
            AddStartOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => base.DestroyCard(base.Card), TriggerType.DestroyCard);
        }
    }
}
