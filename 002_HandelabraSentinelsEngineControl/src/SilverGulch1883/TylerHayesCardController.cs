/*
 * Configures GunmanAndTheLawCardController with a filter that matches any non-gunman card, the
 * numeric argument 2, and null for the last argument.
 */
using Handelabra.Sentinels.Engine.Model;




namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883

{
	public class TylerHayesCardController : GunmanAndTheLawCardController

	{

		public TylerHayesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController, (Card c) =>  !c.IsGunman, 2, null)

		{

		}

	}

}
