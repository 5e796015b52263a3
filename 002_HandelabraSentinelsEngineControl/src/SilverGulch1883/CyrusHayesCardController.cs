/*
 * Sets up the shared gunman behavior with a non-environment target filter, 3 damage and 2 targets.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883
{
	public class CyrusHayesCardController : GunmanAndTheLawCardController
    {
        public CyrusHayesCardController(Card card, TurnTakerController turnTakerController)
            :base(card, turnTakerController, c => !c.IsEnvironment, 3, 2)
        {
            
        }
    }
}
