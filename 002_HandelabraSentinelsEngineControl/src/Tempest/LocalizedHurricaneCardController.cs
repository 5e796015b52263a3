/*
 * While the card is in play, the character card takes 1 more damage from each source. The card has
 * two powers chosen by index. Index 0 deals 3 projectile damage with 2 as the target count and
 * then draws 2 cards. Index 1 destroys the card itself. Any other index does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    public class LocalizedHurricaneCardController : CardController
    {
        public LocalizedHurricaneCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // For example, 2 damage aimed at the character card becomes 3.
            AddIncreaseDamageTrigger((DealDamageAction d) => d.Target == base.CharacterCard, 1);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            if (index == 0)
            {
                IEnumerator damage = SelectTargetsAndDealDamage(CharacterCard, 3, DamageType.Projectile, 2);
                // Both coroutines are created before either runs, but the damage still completes
                // before the draw starts in both modes.
                IEnumerator draw = DrawCards(this.HeroTurnTakerController, 2, true, false, null, true);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(damage);
                    yield return base.GameController.StartCoroutine(draw);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(damage);
                    base.GameController.ExhaustCoroutine(draw);
                    yield return null;
                }
            }
            else if (index == 1)
            {
                // Destroying the card is the only way this code offers to end the damage increase.
                IEnumerator destroy = DestroyCard(base.Card);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(destroy);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(destroy);
                    yield return null;
                }
            }
        }
    }
}
