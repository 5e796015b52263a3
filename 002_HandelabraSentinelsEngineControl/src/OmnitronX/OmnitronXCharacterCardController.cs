/*
 * Controls a hero character card. Its power picks a turn taker, reveals the top card of that turn
 * taker's deck, and plays or discards it. Once the hero is incapacitated it offers three abilities
 * chosen by index: another hero draws, another hero plays a card, or a chosen target gets 1 less
 * damage for a while. Every step that needs a choice fills a results list through a decision
 * coroutine, runs that coroutine to completion, and only then reads the list. An empty list or a
 * null selection ends the step without any effect.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
	public class OmnitronXCharacterCardController : HeroCharacterCardController
	{
		public OmnitronXCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			
		}
        
        public override IEnumerator UsePower(int index = 0)
        {
            // The decision writes its outcome into this list, so the list can only be read after
            // the coroutine below has been run.
            List<SelectTurnTakerDecision> storedResults = new List<SelectTurnTakerDecision>();
            IEnumerator coroutine = SelectTurnTaker(DecisionMaker, SelectionType.RevealCardsFromDeck, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // If no turn taker was selected, the list stays empty and the power ends without
            // revealing anything.
            if (storedResults.Count() > 0)
            {
                TurnTaker deckOwner = storedResults.First().SelectedTurnTaker;
                // A decision record may exist but still carry no turn taker, so the null check is
                // needed as well as the count check.
                if (deckOwner != null)
                {
                    // Whether the revealed card is played or discarded is decided inside
                    // RevealCard_PlayItOrDiscardIt; only the deck owner and true are supplied
                    // here.
                    coroutine = RevealCard_PlayItOrDiscardIt(deckOwner, true);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                }
            }
        }

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // The index picks the ability: 0 is draw, 1 is play, 2 is damage reduction. Any other
            // value falls to default and yields nothing.
            switch (index)
            {
                case 0:
                    {
                        IEnumerator coroutine = SelectHeroToDrawCard(DecisionMaker);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        // The hero chosen through DecisionMaker plays a card; the engine call
                        // handles which card.
                        IEnumerator coroutine = SelectHeroToPlayCard(DecisionMaker);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        break;
                    }
                case 2:
                    {
                        List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                        // Only targets in play and not under another card can be chosen, so cards
                        // sitting beneath other cards are excluded.
                        IEnumerator coroutine = SelectCard(DecisionMaker, SelectionType.SelectTargetFriendly, (Card c) => c.IsInPlayAndNotUnderCard && c.IsTarget, storedResults, false);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        if (storedResults.Count() > 0)
                        {
                            Card target = storedResults.First().SelectedCard;
                            if (target != null)
                            {
                                // The reduction is 1 per hit: if the chosen target would take 3
                                // damage, it takes 2 instead.
                                ReduceDamageStatusEffect reduceEffect = new ReduceDamageStatusEffect(1);
                                // The effect is tied to this one card, so other targets are not
                                // affected even if they match in other ways.
                                reduceEffect.TargetCriteria.IsSpecificCard = target;
                                // The effect ends at the start of this hero turn taker's next
                                // turn, not at the start of the chosen target's owner's turn.
                                reduceEffect.UntilStartOfNextTurn(TurnTaker);
                                coroutine = AddStatusEffect(reduceEffect);
                                if (UseUnityCoroutines)
                                {
                                    yield return GameController.StartCoroutine(coroutine);
                                }
                                else
                                {
                                    GameController.ExhaustCoroutine(coroutine);
                                    yield return null;
                                }
                            }
                        }
                        break;
                    }
                default:
                    {
                        // Unknown indexes end the coroutine at once, with no decision and no
                        // effect.
                        yield break;
                    }
            }
        }
    }
}
