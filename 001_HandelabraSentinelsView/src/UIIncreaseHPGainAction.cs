/*
 * Registers the HP-gain increase action type, which keeps only the base class's default hooks.
 */
using UnityEngine;

using Handelabra;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIIncreaseHPGainAction : UIGameAction
	{
	}
}
