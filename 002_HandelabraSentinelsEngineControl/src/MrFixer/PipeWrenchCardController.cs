using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	/// <summary>
	/// Tool card. For example, 2 damage dealt by the hero becomes 3, and 2 damage taken becomes 1.
	/// </summary>
	public class PipeWrenchCardController : ToolCardController
    {
        public PipeWrenchCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // When Mr. Fixer deals damage, increase that damage by 1.
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard, 1);

            // When Mr. Fixer takes damage, reduce that damage by 1.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == CharacterCard, 1);
        }
    }
}
