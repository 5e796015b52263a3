/*
 * Provides zombie-related queries used with damage actions: a count of zombie cards in play that
 * sit under no other card, and checks on whether a damage action's source or target is a zombie.
 */
using System;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
	public class StrengthOfTheGraveCardController : CardController
	{
        public StrengthOfTheGraveCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

		private int CountZombiesInPlay(DealDamageAction card)
        {
			return base.GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsZombie, true).Count<Card>();
		}

        private static bool IsZombieSource(DealDamageAction dd)
        {
			return dd.DamageSource.IsZombie;
		}

        private static bool IsZombieTarget(DealDamageAction dd)
        {
			return dd.Target.IsZombie;
		}
	}
}
