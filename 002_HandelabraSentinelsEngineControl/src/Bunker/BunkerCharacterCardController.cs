/*
 * Gives the Bunker hero card three incapacitated abilities and a power. Each one delegates to a
 * selection or draw coroutine from the base controller. Every call uses the same branch:
 * StartCoroutine when UseUnityCoroutines is set, and otherwise ExhaustCoroutine followed by a
 * yielded null.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class BunkerCharacterCardController : HeroCharacterCardController
    {
        public BunkerCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The index chooses play a card, reduce incoming damage, or recover a trash card. Any
        /// other index ends at yield break with no effect.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch(index)
            {
                case 0:
                    //One player may play a card now.
                    IEnumerator playCardE = SelectHeroToPlayCard(this.HeroTurnTakerController);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(playCardE);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(playCardE);
                        yield return null;
                    }
                    break;
                case 1:
                    //Reduce the next damage dealt to one hero by 2.
                    IEnumerator e = SelectHeroAndReduceNextDamageTaken(this.HeroTurnTakerController, 2, 1);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(e);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(e);
                        yield return null;
                    }
                    break;
                case 2:
                    //One player may put a card from their trash into their hand.
                    IEnumerator moveE = SelectHeroToMoveCardFromTrash(this.HeroTurnTakerController, hero => hero.HeroTurnTaker.Hand);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(moveE);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(moveE);
                        yield return null;
                    }

                    break;  
            }
            yield break;
        }

        /// <summary>
        /// The power ignores index and draws one card for Bunker through DrawCard with no
        /// arguments.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator drawCardE = DrawCard();
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(drawCardE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(drawCardE);
                yield return null;
            }
            yield break;
        }
    }
}
