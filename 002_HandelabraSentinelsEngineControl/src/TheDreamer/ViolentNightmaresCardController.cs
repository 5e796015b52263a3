/*
 * A card controller that adds no triggers or play effects, so it relies only on the base
 * CardController.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class ViolentNightmaresCardController : CardController
	{
		public ViolentNightmaresCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}
	}
}
