using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class RunesOfMaledictionCardController : CardController
	{
		public RunesOfMaledictionCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Trash, new LinqCardCriteria(c => c.IsDemon, "demon"));

		}


		/// <summary>
		/// Both effects come from the engine helpers; H is the engine's value, not a number set
		/// here.
		/// </summary>
		public override void AddTriggers()
		{
            //Reduce damage dealt to Relic targets by 2.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsRelic, 2);

            //When this card is destroyed, play H Demon cards from the villain trash.
            AddAfterDestroyedAction(() => PlayCardsFromLocation(TurnTaker.Trash, new LinqCardCriteria(c => c.IsDemon, "demon"), true, true, H));
		}
	}
}
