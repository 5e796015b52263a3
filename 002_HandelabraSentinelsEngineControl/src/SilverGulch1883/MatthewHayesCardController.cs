/*
 * Configures the shared GunmanAndTheLawCardController with a filter that matches every
 * non-environment card, plus the numeric arguments 4 and 1.
 */
using Handelabra.Sentinels.Engine.Model;




namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883

{
	public class MatthewHayesCardController : GunmanAndTheLawCardController

	{

		public MatthewHayesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController, (Card c) =>  !c.IsEnvironment, 4, 1)

		{

		}



	}

}
