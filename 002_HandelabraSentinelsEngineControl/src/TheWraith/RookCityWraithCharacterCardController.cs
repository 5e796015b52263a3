/*
 * Implements the Rook City version of The Wraith's hero character card, with three incapacitated
 * abilities chosen by index and a power that acts on the environment deck. The first ability scans
 * every hero's trash for equipment the game allows to be played, lets the player pick one and
 * plays it through its owner's controller. If no card qualifies, it reports that instead. Every
 * step runs as a coroutine, yielded to the Unity runner or passed to ExhaustCoroutine depending on
 * UseUnityCoroutines.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class RookCityWraithCharacterCardController : HeroCharacterCardController
    {
        public RookCityWraithCharacterCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Indexes outside 0 to 2 match no case and do nothing.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        // The same four-part filter (equipment, hero, in a trash, CanPlay) serves
                        // both this existence check and the selection, so the player is offered
                        // only cards that passed the check.
                        if (GameController.FindCardsWhere(c => c.IsEquipment && c.IsHero && c.IsInTrash && GameController.CanPlayCard(FindCardController(c)) == CanPlayCardResult.CanPlay, true).Count() > 0)
                        {
                            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
                            IEnumerator selectCardsCoroutine = SelectCard(this.HeroTurnTakerController, SelectionType.PutIntoPlay, c => c.IsEquipment && c.IsHero && c.IsInTrash && GameController.CanPlayCard(FindCardController(c)) == CanPlayCardResult.CanPlay, storedResults);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(selectCardsCoroutine);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(selectCardsCoroutine);
                            }
                            // Takes the first completed decision; if the player made none or it
                            // did not complete, card stays null and nothing is played.
                            Card card = (from d in storedResults where d.Completed select d.SelectedCard).FirstOrDefault();
                            if (card != null)
                            {
                                // The card is played through the controller of the hero who owns
                                // it rather than through this hero's controller.
                                HeroTurnTakerController htc = GameController.FindHeroTurnTakerController(card.Owner.ToHero());
                                IEnumerator playCoroutine = GameController.PlayCard(htc, card, true, cardSource: GetCardSource());
                                if (UseUnityCoroutines)
                                {
                                    yield return GameController.StartCoroutine(playCoroutine);
                                }
                                else
                                {
                                    GameController.ExhaustCoroutine(playCoroutine);
                                }
                            }
                        }
                        else
                        {
                            // When no card qualifies, the player gets a message and the same text
                            // goes to the debug log, so the ability still resolves without a
                            // selection.
                            IEnumerator messageCoroutine = GameController.SendMessageAction("There are no playable equipment cards in any hero's trash.", Priority.High, GetCardSource());
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(messageCoroutine);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(messageCoroutine);
                            }
                            Log.Debug("There are no playable equipment cards in any hero's trash.");
                        }

                        break;
                    }
                case 1:
                    {
                        // Only cards that are both character cards and hero cards can be picked,
                        // and the chosen one gains 2 HP.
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
                        // Any card with IsEnvironment can be chosen for destruction.
                        IEnumerator destroyEnvironment = SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria(c => c.IsEnvironment, "environment"));
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(destroyEnvironment);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(destroyEnvironment);
                        }
                        break;
                    }
            }
            yield break;
        }

        /// <summary>
        /// The power index is never read; the environment turn taker is looked up on each use and
        /// passed to RevealCard_PlayItOrDiscardIt.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator playCardIfNotDiscarded = this.RevealCard_PlayItOrDiscardIt(GameController.FindEnvironmentTurnTakerController().TurnTaker);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(playCardIfNotDiscarded);
            }
            else
            {
                GameController.ExhaustCoroutine(playCardIfNotDiscarded);
            }
            yield break;
        }
    }
}
