/*
 * Raises damage from the character card by 1 and makes this card indestructible.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class GalvanizedCardController : CardController
	{
		public GalvanizedCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}

        public override void AddTriggers()
        {
            AddIncreaseDamageTrigger(dd => dd.DamageSource == CharacterCard, 1);
        }

        public override bool IsCardIndestructible(Card card)
        {
            // True only for this card itself; asking about any other card returns false, so other
            // cards can still be destroyed.
            return card == Card;
        }
    }
}
