/*
 * Declares a view action that adds nothing to its UIGameAction base.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIChangeActionRespondersAction : UIGameAction
	{

	}

}
