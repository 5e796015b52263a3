/*
 * Implements The Wraith's base hero character card, with three incapacitated abilities chosen by
 * index and a power that puts a one-use damage reduction on her own character card. Each step is a
 * coroutine, yielded to the Unity runner or passed to ExhaustCoroutine depending on
 * UseUnityCoroutines.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class TheWraithCharacterCardController : HeroCharacterCardController
    {
        public TheWraithCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Indexes 0 to 2 pick the ability; any other value matches no case and does nothing.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        IEnumerator playCardCoroutine = base.SelectHeroToPlayCard(this.HeroTurnTakerController);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(playCardCoroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(playCardCoroutine);
                        }
                        break;
                    }
                case 1:
                    {
                        // The target must be both a character card and a hero card, and it gains 2
                        // HP.
                        IEnumerator gainHP = SelectAndGainHP(HeroTurnTakerController, 2, false, c => c.IsCharacter && c.IsHero);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(gainHP);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(gainHP);
                        }
                        break;
                    }
                case 2:
                    {
                        // Any card with IsOngoing, from any player, can be chosen for destruction.
                        IEnumerator destroyOngoing = base.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria(c => c.IsOngoing, "ongoing"));
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(destroyOngoing);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(destroyOngoing);
                        }
                        break;
                    }
            }
            yield break;
        }

        /// <summary>
        /// The index parameter is never read, so every call adds the same status effect.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            // The reduction of 2 applies only when the target is this character card. With
            // NumberOfUses set to 1 it covers a single damage event, so a 5-damage hit becomes 3
            // and the effect is then spent. It is also cleared if the character card is destroyed
            // first.
            ReduceDamageStatusEffect reduceDamageEffect = new ReduceDamageStatusEffect(2);
            reduceDamageEffect.TargetCriteria.IsSpecificCard = this.CharacterCard;
            reduceDamageEffect.NumberOfUses = new int?(1);
            reduceDamageEffect.CardDestroyedExpiryCriteria.Card = this.CharacterCard;
            IEnumerator applyEffect = base.AddStatusEffect(reduceDamageEffect);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(applyEffect);
            }
            else
            {
                GameController.ExhaustCoroutine(applyEffect);
            }
            yield break;
        }
    }
}
