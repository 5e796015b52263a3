/*
 * Character card with one power and three incapacitated abilities. The power deals 4 energy damage
 * to this character from itself, then selects and plays a mechanical golem card from hand.
 * Incapacitated abilities are picked by index: 0 has a hero draw a card, 1 has a hero play a card,
 * and 2 destroys a non-character device. Each branch runs its coroutine through the same
 * Unity-or-exhaust pattern.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class UnityFreedomSixCharacterCardController : HeroCharacterCardController
    {
        public UnityFreedomSixCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Source and target are both CharacterCard, so the power damages this hero by 4 before
            // the golem play. The damage is started first in both branches.
            IEnumerator damage = DealDamage(CharacterCard, CharacterCard, 4, DamageType.Energy, false);
            IEnumerator play = SelectAndPlayCardFromHand(this.HeroTurnTakerController, false, null, (Card c) => c.IsMechanicalGolem, true, "mechanical golems");

            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(damage);
                yield return this.GameController.StartCoroutine(play);
            }
            else
            {
                GameController.ExhaustCoroutine(damage);
                GameController.ExhaustCoroutine(play);
                yield return null;
            }
        }

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // An index other than 0, 1 or 2 matches no case, so nothing happens except the final
            // null yield.
            switch (index)
            {
                case 0:
                    {
                        IEnumerator draw = SelectHeroToDrawCard(this.HeroTurnTakerController);
                        if (base.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(draw);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(draw);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        IEnumerator play = SelectHeroToPlayCard(this.HeroTurnTakerController);
                        if (base.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(play);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(play);
                            yield return null;
                        }
                        break;
                    }
                case 2:
                    {
                        // Character cards are excluded even when they are devices, so only
                        // non-character devices can be chosen.
                        IEnumerator destroy = SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((Card c) => !c.IsCharacter && c.IsDevice, "non-character device"));
                        if (base.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(destroy);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(destroy);
                            yield return null;
                        }
                        break;
                    }
            }

            // This runs after whichever case finished, and also when no case matched, so every
            // path ends with one extra null yield.
            yield return null;
        }
    }
}
