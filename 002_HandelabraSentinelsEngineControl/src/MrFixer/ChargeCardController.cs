/*
 * A one-shot card whose play has the player pick a target and has the hero's character card deal
 * it 2 melee damage.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class ChargeCardController : CardController
    {
        public ChargeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The source is the character card, not this card, so triggers keyed on the character
            // card as damage source, such as the style and tool cards here, apply to this hit.
            IEnumerator selectCardEnumerator = this.SelectTargetAndDealDamage(base.CharacterCard, 2, DamageType.Melee, false, false, null, null, null, false, false, null, null, false, null);
            // Under Unity the enumerator runs as an engine coroutine; otherwise it is exhausted in
            // place and one null is yielded so the caller still sees a step.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(selectCardEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(selectCardEnumerator);
                yield return null;
            }
            yield break;
        }
    }
}
