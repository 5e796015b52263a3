/*
 * Adds no members, so only inherited UIGameAction behavior applies.
 */
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UISkipToNextTurnAction : UIGameAction
	{
	}
}
