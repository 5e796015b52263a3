/*
 * Configures the shared GunmanAndTheLawCardController with a filter that matches villain or gunman
 * cards, plus the numeric arguments 3 and 1.
 */
using Handelabra.Sentinels.Engine.Model;




namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883

{
	public class SheriffPrattCardController : GunmanAndTheLawCardController

	{

		public SheriffPrattCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController, (Card c) => c.IsVillain || c.IsGunman, 3, 1)

		{

		}

	}

}
