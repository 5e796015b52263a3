using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.InsulaPrimalis
{
	// Pyroclastic
	// At the end of your turn you may discard two cards to destroy Obsidian Field.
	// Increase all fire damage by 1.
    public class ObsidianFieldCardController : CardController
    {
		public ObsidianFieldCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override void AddTriggers()
        {
			// Increase all fire damage by 1.
            AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageType == DamageType.Fire, 1);

            // At the end of your turn you may discard 2 cards to destroy Obsidian Field.
			AddTrigger<PhaseChangeAction>
            (
                (p) => p.ToPhase.TurnTaker.IsHero && p.ToPhase.IsEnd && p.ToPhase.TurnTaker.ToHero().Hand.Cards.Count() >= 2,
                EndOfHeroTurnResponse,
                new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard }, // Manual types.
                TriggerTiming.After
            );

        }

        public override IEnumerator Play()
		{
		    yield return null;
		}

		private IEnumerator EndOfHeroTurnResponse(PhaseChangeAction phaseChange)
		{
		    // At the end of your turn you may discard 2 cards to destroy Obsidian Field.
			List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
			IEnumerator discardE = SelectAndDiscardCards(base.GameController.FindHeroTurnTakerController(phaseChange.ToPhase.TurnTaker.ToHero()), 2, true, null, storedResults);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(discardE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(discardE);
				yield return null;
			}

			bool discarded = storedResults.Count(d => d.SelectedCard != null) == 2;
			
			// If they discarded 2, destroy Obsidian Field.
			if (discarded)
			{
			    IEnumerator destroyE = DestroyCard(this.Card);
			    if (base.UseUnityCoroutines)
			    {
			        yield return base.GameController.StartCoroutine(destroyE);
			    }
			    else
			    {
			        base.GameController.ExhaustCoroutine(destroyE);
			        yield return null;
			    }
			}
		}
	}
}
