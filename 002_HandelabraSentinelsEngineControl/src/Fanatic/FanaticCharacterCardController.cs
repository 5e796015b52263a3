/*
 * Gives the Fanatic hero card three incapacitated abilities and a power. Each one is a single
 * engine coroutine, run with StartCoroutine when UseUnityCoroutines is set, or with
 * ExhaustCoroutine and a yielded null otherwise. The power builds two DealDamageAction entries
 * with no target set and hands them to one selection call, so both hits land on the same chosen
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class FanaticCharacterCardController : HeroCharacterCardController
	{
        public FanaticCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Index 0 lets a player play a card, index 1 heals, and index 2 boosts damage. An
        /// unmatched index falls through to the single null yield.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        //One player may play a card now.
                        IEnumerator playE = SelectHeroToPlayCard(this.HeroTurnTakerController);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(playE);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(playE);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        //One hero character regains 2 HP.
                        IEnumerator healE = SelectAndGainHP(this.HeroTurnTakerController, 2, false, (Card card) => card.IsHero && card.IsCharacter, 1, null, false);
                        if (this.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(healE);
                        }
                        else
                        {
                            this.GameController.ExhaustCoroutine(healE);
                            yield return null;
                        }
                    }
                    break;
                case 2:
                    {
                        //One hero deals 2 extra damage with its next damage.
                        IEnumerator e = SelectHeroAndIncreaseNextDamageDealt(this.HeroTurnTakerController, 2, 1);
                        if (base.UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(e);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(e);
                            yield return null;
                        }
                    }
                    break;
            }
            yield return null;
        }

        /// <summary>
        /// The index is ignored, so every power index builds the same two-instance attack.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            //Fanatic deals 1 melee and 1 radiant damage to a target.
            List<DealDamageAction> info = new List<DealDamageAction>();
            // The target is left null in both actions. It is supplied by the selection in
            // SelectTargetAndDealMultipleInstancesOfDamage, and the list order puts melee before
            // radiant.
            info.Add(new DealDamageAction(GetCardSource(), CharacterCard, null, 1, DamageType.Melee));
            info.Add(new DealDamageAction(GetCardSource(), CharacterCard, null, 1, DamageType.Radiant));
            // The whole list goes to one call, so a single target choice covers both damage
            // instances, 1 melee and 1 radiant.
            IEnumerator e = SelectTargetAndDealMultipleInstancesOfDamage(info);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
                yield return null;
            }
            yield break;
        }
    }
}
