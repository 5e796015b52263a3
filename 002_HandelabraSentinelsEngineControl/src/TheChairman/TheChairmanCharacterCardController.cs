/*
 * Runs the villain character card through its two sides. Unflipped, it ignores all damage and
 * flips at the start of the villain turn once the villain trash holds three underbosses, or any
 * underboss in advanced games. Flipped, it ignores only environment damage, boosts thug damage and
 * hits back when it is damaged. Playing the card resets it to the unflipped side, and the status
 * text shown depends on which side is up.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
    public class TheChairmanCharacterCardController : VillainCharacterCardController
    {
        public TheChairmanCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Underbosses in the trash only matter before the flip, so this count is hidden
            // afterward.
            SpecialString specialString = this.SpecialStringMaker.ShowNumberOfCardsAtLocation(this.TurnTaker.Trash, new LinqCardCriteria((Card c) => c.IsUnderboss, "underboss"), () => true);
            specialString.Condition = () => !this.CharacterCard.IsFlipped;

            specialString = this.SpecialStringMaker.ShowDamageTaken(this.CharacterCard, null, null, false, null, null, null, false, true, false);
            specialString.Condition = () => this.CharacterCard.IsFlipped;
        }

        public override IEnumerator Play()
        {
            this.Card.SetFlipped(false);
            return base.Play();
        }

        public override void AddSideTriggers()
        {
            if (!this.Card.IsFlipped)
            {
                AddSideTrigger(this.AddImmuneToDamageTrigger(new Func<DealDamageAction, bool>((dd) => dd.Target == this.Card)));

                Func<PhaseChangeAction, bool> requirements = (p) => this.TurnTaker.Trash.Cards.Where((c) => c.IsUnderboss).Count() >= 3;

                if (this.GameController.Game.IsAdvanced)
                {
                    requirements = (p) => this.TurnTaker.Trash.Cards.Any((c) => c.IsUnderboss);
                }

                AddSideTrigger(AddStartOfTurnTrigger(this.TurnTaker, this.FlipThisCharacterCardResponse, TriggerType.FlipCard, requirements));
            }
            else
            {
                AddSideTrigger(this.AddImmuneToDamageTrigger(new Func<DealDamageAction, bool>((dd) => dd.Target == this.Card && dd.DamageSource.IsEnvironment)));
                
                // With H of 4 this is 2, or 4 in advanced games; the same amount both raises thug
                // damage and sets the melee counter damage.
                int damage = GameController.Game.IsAdvanced ? H : H - 2;
                AddSideTrigger(AddIncreaseDamageTrigger((dd) => dd.DamageSource.IsThug, damage));

                AddSideTrigger(AddCounterDamageTrigger((dd) => dd.Target == this.Card, this.Card, null, damage, DamageType.Melee, null, true, 1));
            }
            AddDefeatedIfDestroyedTriggers(true);
        }

    }
}
