/*
 * Configures the base GeneBound controller purely through its constructor. It assigns psychic
 * damage, an amount of 2 and the all-heroes flag to inherited members.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundPsiWeaverCardController : GeneBoundCardController
    {
        public GeneBoundPsiWeaverCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            base.DamageType = DamageType.Psychic;
            base.DamageAmount = 2;
            base.DamageAllHeroes = true;
        }
    }
}
