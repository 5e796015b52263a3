/*
 * Plays the shuffle sound when the changes apply; nothing else is shown.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIShuffleCardsAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			PlaySoundEffect();
			yield return null;
		}
	}
}
