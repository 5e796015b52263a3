/*
 * Adds two passive triggers. One reduces by 1 all damage dealt to villain targets. The other,
 * after another target is actually destroyed, heals this card by H while it is in play and not
 * under a card.
 */
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
    public class ProfaneZealotCardController : CardController
    {

        public ProfaneZealotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// WasCardDestroyed keeps a destruction that did not happen from healing this card, and the
        /// self check stops it healing from its own destruction.
        /// </summary>
        public override void AddTriggers()
        {

            //Reduce damage dealt to villain targets by 1.
            this.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsVillain, 1);


            //Whenever another target is destroyed, this card regains {H} HP.
            AddTrigger((DestroyCardAction destroyCard) => destroyCard.CardToDestroy.Card.IsTarget && destroyCard.WasCardDestroyed
               && destroyCard.CardToDestroy.Card != this.Card && this.Card.IsInPlayAndNotUnderCard,
               (DestroyCardAction d) => base.GainHP(this.Card, this.H), TriggerType.GainHP, TriggerTiming.After);



        }
    }
}
