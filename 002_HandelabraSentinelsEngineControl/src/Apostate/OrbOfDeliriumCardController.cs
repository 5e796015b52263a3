/*
 * Draws damage aimed at other villain relics onto this card, letting it shield them.
 */
using Handelabra.Sentinels.Engine.Controller.Apostate;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
    public class OrbOfDeliriumCardController : CardController
    {

        public OrbOfDeliriumCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The self-check stops damage already aimed at this card from being redirected back
            // onto itself.
            AddRedirectDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target.IsRelic && dealDamage.Target.IsVillain && dealDamage.Target != this.Card, this.Card, false);
        }
    }
}
