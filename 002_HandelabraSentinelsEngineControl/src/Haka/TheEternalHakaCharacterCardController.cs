/*
 * Defines a hero character card's power and its three incapacitated abilities. Each step either
 * hands its coroutine to Unity or runs it synchronously with ExhaustCoroutine, depending on
 * UseUnityCoroutines. The power draws a card and then offers to discard a card with "Haka" in its
 * title, in exchange for two more draws. If the hand holds no such card, the player gets a message
 * instead. The incapacitated abilities heal a chosen hero, let a hero play a card, or add a damage
 * reduction lasting until this turn taker's next turn.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
    public class TheEternalHakaCharacterCardController : HeroCharacterCardController
    {
        public TheEternalHakaCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The index chooses the ability: 0, 1 or 2. Any other value matches no case and ends the
        /// coroutine.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        //One hero gains 1 HP.
                        IEnumerator coroutine = this.SelectAndGainHP(this.HeroTurnTakerController, 1);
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
                        //One hero may play a card now.
                        IEnumerator coroutine = this.SelectHeroToPlayCard(this.HeroTurnTakerController, false, true);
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
                        //Reduce damage by 2 until the start of your next turn.
                        ReduceDamageStatusEffect effect = new ReduceDamageStatusEffect(2);
                        effect.UntilStartOfNextTurn(this.TurnTaker);
                        IEnumerator coroutine = this.AddStatusEffect(effect, true);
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
            }
            yield break;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The draw happens first, so a "Haka" card drawn here can be discarded later in the
            // same power.
            IEnumerator coroutine = this.DrawCard(this.HeroTurnTakerController.HeroTurnTaker);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // One predicate serves both the hand check and the discard choice, so the two always
            // agree. It matches any title that contains the substring "Haka".
            Func<Card, bool> criteria = (Card card) => card.Title.Contains("Haka");
            var hakaCards = from card in this.HeroTurnTakerController.HeroTurnTaker.Hand.Cards where criteria(card) select card;
            // The hand is checked before any prompt, so the player is never asked to discard when
            // no card qualifies. In that case a high-priority message is sent instead.
            if (hakaCards.Count() > 0)
            {
                // The selection coroutine writes its decision into storedResults. This list is how
                // the code learns which card, if any, was discarded.
                List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                coroutine = this.SelectAndDiscardCard(this.HeroTurnTakerController, true, criteria, storedResults);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                Card discarded = (from d in storedResults
                                  where d.SelectedCard != null
                                  select d.SelectedCard).FirstOrDefault<Card>();
                // The two extra draws happen only after a completed discard. Declining leaves just
                // the first draw. For example: draw 1, discard 1, draw 2 is a net gain of two
                // cards in hand.
                if (discarded != null)
                {
                    coroutine = DrawCards(this.HeroTurnTakerController, 2);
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
            }
            else
            {
                // The same text is shown to players through the message action and then written to
                // the debug log.
                IEnumerator message = this.GameController.SendMessageAction("You have no cards in hand with \"Haka\" in the title.", Priority.High, this.GetCardSource());

                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(message);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
                Log.Debug("You have no cards in hand with \"Haka\" in the title.");
            }
            yield return null;
        }
    }
}
