/*
 * Defines a hero character card's power and its three incapacitated abilities. The power asks the
 * player to destroy a non-character card owned by this turn taker and draws three cards only if a
 * card was actually destroyed; otherwise it sends a message. The incapacitated abilities let a
 * player draw, let a player use a power, or make each active hero discard the top card of their
 * deck. Every step runs its coroutine through Unity or synchronously with ExhaustCoroutine,
 * depending on UseUnityCoroutines.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
    public class TempestFreedomSixCharacterCardController : HeroCharacterCardController
    {
        public TempestFreedomSixCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The index chooses the ability: 0, 1 or 2. Any other value matches no case and only
        /// yields null.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        //One player may draw a card now.
                        IEnumerator coroutine = this.SelectHeroToDrawCard(this.HeroTurnTakerController);
                        if (this.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            this.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        //One player may use their power now.
                        IEnumerator coroutine = this.SelectHeroToUsePower(this.HeroTurnTakerController, false, true, false, null, null, true);
                        if (this.UseUnityCoroutines)
                        {
                            yield return this.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            this.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
                case 2:
                    {
                        //Each player discards the top card of their deck.
                        foreach (TurnTakerController ttc in this.GameController.TurnTakerControllers)
                        {
                            if (!ttc.TurnTaker.IsHero || ttc.TurnTaker.ToHero().IsIncapacitatedOrOutOfGame)
                            {
                                continue;
                            }
                            // This turn taker is passed as the one responsible for each discard,
                            // even though the deck belongs to another hero.
                            IEnumerator c = this.DiscardTopCard(ttc.TurnTaker.Deck, null, this.TurnTaker);
                            if (this.UseUnityCoroutines)
                            {
                                yield return this.GameController.StartCoroutine(c);
                            }
                            else
                            {
                                this.GameController.ExhaustCoroutine(c);
                                yield return null;
                            }
                        }
                        break;
                    }
            }
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The destroy actions are collected here so that DidDestroyCard can later tell whether
            // the selection actually removed a card.
            List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
            {
                // Only non-character cards owned by this turn taker qualify, and "owned by
                // Tempest" is passed as the criteria's description text.
                IEnumerator coroutine = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria((c) => !c.IsCharacter && c.Owner == this.TurnTaker, "owned by Tempest", false, true), false, storedResults);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }

            // The three draws depend on a real destruction. If no card qualified, or the
            // destruction did not happen, the player gets a message instead.
            if (this.DidDestroyCard(storedResults))
            {
                IEnumerator coroutine = this.DrawCards(this.HeroTurnTakerController, 3);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            else
            {
                IEnumerator coroutine = GameController.SendMessageAction("No card was destroyed, so no cards will be drawn.", Priority.High, this.GetCardSource());

                if (this.UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                Log.Debug("No card was destroyed, so no cards will be drawn.");
            }
            yield return null;
        }
    }
}
