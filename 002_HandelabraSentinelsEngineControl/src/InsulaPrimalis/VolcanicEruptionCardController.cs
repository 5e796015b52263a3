using System;
using System.Collections;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.InsulaPrimalis
{
	// At the start of the environment turn, all targets are dealt 7 fire damage.
	// At the start of a hero's turn, that player may skip their turn to destroy this card.
	// When this card is destroyed, put Obsidian Field into play from the environment trash.

    public class VolcanicEruptionCardController : CardController
    {
		private string OBSIDIAN_FIELD_IDENTIFIER = "ObsidianField";

		public VolcanicEruptionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        private ITrigger StartOfTheirTurnTrigger { get; set; }

        public override void AddTriggers()
        {
			// At the start of the environment turn, all targets are dealt 7 fire damage.
			AddStartOfTurnTrigger(this.TurnTaker, this.DealFireDamageResponse, TriggerType.DealDamage);

			// At the start of the next players turn, skip their turn
			this.StartOfTheirTurnTrigger = AddTrigger<PhaseChangeAction>((PhaseChangeAction phaseChange) => phaseChange.ToPhase.IsStart && phaseChange.ToPhase.TurnTaker.IsHero, this.SkipTheirTurnToDestroyThisCardResponse, new TriggerType[] { TriggerType.SkipTurn, TriggerType.DestroyCard }, TriggerTiming.After);
			
			// when volcanic is destoryed put Obsidian Field into play.
			AddWhenDestroyedTrigger(this.MoveObsidianFieldResponse, TriggerType.PlayCard);
		}

        public override IEnumerator Play()
		{
		    yield return null;
		}

		private IEnumerator DealFireDamageResponse(PhaseChangeAction phaseChange)
		{
			IEnumerator dealDamageE = DealDamage(this.Card, (Card card) => true, 7, DamageType.Fire);
			
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
		}

		private IEnumerator MoveObsidianFieldResponse(DestroyCardAction destroy)
		{
            Card field = this.TurnTaker.Trash.Cards.Where((Card card) => card.Identifier == this.OBSIDIAN_FIELD_IDENTIFIER).FirstOrDefault();
			if (field != null)
			{
			    IEnumerator playCardE = PlayCard(field, true);
			    if (base.UseUnityCoroutines)
			    {
			        yield return base.GameController.StartCoroutine(playCardE);
			    }
			    else
			    {
			        base.GameController.ExhaustCoroutine(playCardE);
			        yield return null;
			    }
			}
            else
		    {
		        IEnumerator message = this.GameController.SendMessageAction("Volcanic Eruption tried to move a copy of Obsidian Field into play, but there were none in the environment trash.", Priority.Medium, GetCardSource());
                if (base.UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug(LogName.ResolvedAction, "Volcanic Eruption tried to move a copy of Obsidian Field into play, but there were none in the environment trash.");
            }
        }
	}
}
