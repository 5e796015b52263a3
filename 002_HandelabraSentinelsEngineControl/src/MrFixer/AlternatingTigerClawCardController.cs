/*
 * A style card that, while in play, makes damage dealt by this hero's character card irreducible,
 * on top of the style clearing it inherits from StyleCardController.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public class AlternatingTigerClawCardController : StyleCardController
    {
        public AlternatingTigerClawCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Only damage whose source is the character card itself matches, so damage from this
            // hero's other cards stays reducible.
            base.AddMakeDamageIrreducibleTrigger((DealDamageAction dd) => dd.DamageSource == base.CharacterCard);
        }
    }
}
