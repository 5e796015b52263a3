using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    /// <summary>
    /// Distortion granting heroes an extra play and draw, while the villain plays its top card each
    /// turn.
    /// </summary>
    public class TimeFliesCardController : DistortionCardController
    {
        public TimeFliesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator coro = base.Play();
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coro);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coro);
            }
            //Each hero may play 1 additional card each turn and draw 1 additional card each turn
            IEnumerator play = AddAdditionalPhaseActionPlay((TurnTaker tt) => tt.IsHero, Phase.PlayCard, amount: 1);
            IEnumerator draw = AddAdditionalPhaseActionPlay((TurnTaker tt) => tt.IsHero, Phase.DrawCard, amount: 1);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(play);
                yield return base.GameController.StartCoroutine(draw);
            }
            else
            {
                base.GameController.ExhaustCoroutine(play);
                base.GameController.ExhaustCoroutine(draw);
            }

            yield return null;
        }

        public override void AddTriggers()
        {
            //Heroes get 1 additional play and 1 additional draw during their play and draw phases
            AddAdditionalPhaseActionTrigger((TurnTaker tt) => tt.IsHero, Phase.PlayCard, amount: 1);
            AddAdditionalPhaseActionTrigger((TurnTaker tt) => tt.IsHero, Phase.DrawCard, amount: 1);

            //Play the top card of the villain deck at the start of the villain turn
            AddStartOfTurnTrigger(this.GameController.FindVillainTurnTakerController().TurnTaker, PlayTheTopCardOfTheVillainDeckWithMessageResponse, TriggerType.PlayCard);
        }
    }
}
