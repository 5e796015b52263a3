using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Controller.PlagueRat;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
	/// <summary>
	/// Reacts to infected heroes: environment damage aimed at the villain character card is
	/// redirected to an infected hero when one exists, or prevented when none does.
	/// </summary>
	public class SewerFiendCardController : CardController
	{
		public SewerFiendCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
            // The Rat Fiend is immune to toxic damage.
            this.AddImmuneToDamageTrigger((DealDamageAction dd) => dd.Target == base.CharacterCard && dd.DamageType == DamageType.Toxic);

            // If The Rat Fiend would be dealt environment damage, redirect it to an infected hero.
            this.AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.Target == base.CharacterCard && dd.DamageSource.IsEnvironment && this.AreThereInfectedHeroes(), (DealDamageAction dd) => this.SelectTargetAndRedirectDamage(dd, this.infectedCriteria, false, null), TriggerType.RedirectDamage, TriggerTiming.Before);

            // If The Rat Fiend would be dealt environment damage and no hero is infected, prevent it.
            this.AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.Target == base.CharacterCard && dd.DamageSource.IsEnvironment && !this.AreThereInfectedHeroes(), (DealDamageAction dd) => this.CancelAction(dd, isPreventEffect: true), TriggerType.CancelAction, TriggerTiming.Before);
		}

        /// <summary>
        /// An infected hero only counts while its owner is neither incapacitated nor out of the
        /// game, so the redirect never lands on a dead hero.
        /// </summary>
        private Func<Card, bool> infectedCriteria = (Card c) => c.IsHero && c.IsCharacter && !c.Owner.ToHero().IsIncapacitatedOrOutOfGame && c.IsInfected;

		private bool AreThereInfectedHeroes()
		{
			return this.GameController.FindCardsWhere(this.infectedCriteria, true).Count() > 0;
		}
	}
}
