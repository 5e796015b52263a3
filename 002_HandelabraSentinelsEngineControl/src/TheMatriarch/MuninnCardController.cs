using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
    /// <summary>
    /// Card behaviour that grows with the number of cohorts in play, both offensively and
    /// defensively.
    /// </summary>
    public class MuninnCardController : CardController
    {
        public MuninnCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            base.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsCohort, "cohort"));
        }

        /// <summary>
        /// Both damage amounts are recounted for each damage event, so a cohort entering or leaving
        /// play changes the next hit. With three cohorts in play the boost is +3 and the reduction
        /// is 3.
        /// </summary>
        public override void AddTriggers()
        {
            //Increase damage dealt by Matriarch by 1 for each cohort in play.
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == base.CharacterCard, null, false, (DealDamageAction dd) => (from c in FindCardsWhere((Card c) => c.IsInPlay && c.IsCohort) select c).Count());

            //Reduce damage dealt to Matriarch and her cohorts by 1 for each cohort in play.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == base.CharacterCard || dd.Target.IsCohort, null, (DealDamageAction dd) => (from c in FindCardsWhere((Card c) => c.IsInPlay && c.IsCohort) select c).Count());

            //At the end of the turn play Huginn from the trash.
            base.AddEndOfTurnTrigger(base.TurnTaker, (PhaseChangeAction p) => this.PlayCardFromLocation(base.TurnTaker.Trash, "Huginn"), TriggerType.PlayCard);
        }
    }
}
