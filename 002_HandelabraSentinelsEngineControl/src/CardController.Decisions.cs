using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The helpers card controllers use to ask players things (yes/no questions, turn takers,
    /// cards, numbers, functions, powers and abilities), to read the answers back from the stored
    /// decisions, and to find controllers, cards and heroes.
    /// </summary>
    public partial class CardController
    {
        #region Messages

        public IEnumerator SendMessage(string message, Priority priority = Priority.Medium, IEnumerable<Card> associatedCards = null, bool showCardSource = false)
        {
            return GameController.SendMessageAction(message, priority, GetCardSource(), associatedCards, showCardSource);
        }

        /// <summary>
        /// A routine that does nothing, for responses that have nothing to do in some case.
        /// </summary>
        public IEnumerator DoNothing()
        {
            yield return null;
        }

        #endregion Messages

        #region Finders

        public TurnTakerController FindTurnTakerController(TurnTaker turnTaker)
        {
            return GameController.FindTurnTakerController(turnTaker);
        }

        public HeroTurnTakerController FindHeroTurnTakerController(HeroTurnTaker hero)
        {
            return GameController.FindHeroTurnTakerController(hero);
        }

        /// <summary>
        /// The heroes that are neither incapacitated nor out of the game.
        /// </summary>
        public IEnumerable<HeroTurnTakerController> FindActiveHeroTurnTakerControllers()
        {
            return GameController.FindHeroTurnTakerControllers().Where(h => !h.IsIncapacitatedOrOutOfGame);
        }

        public CardController FindCardController(Card card)
        {
            return GameController.FindCardController(card);
        }

        public IEnumerable<Card> FindCardsWhere(Func<Card, bool> criteria)
        {
            return GameController.FindCardsWhere(criteria);
        }

        public IEnumerable<Card> FindCardsWhere(LinqCardCriteria criteria)
        {
            return GameController.FindCardsWhere(criteria);
        }

        /// <summary>
        /// Whether this card is in play and no other copy of it (same identifier) came into play
        /// before it.
        /// </summary>
        public bool IsFirstOrOnlyCopyOfThisCardInPlay()
        {
            return FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.Identifier == Card.Identifier).OrderBy(c => c.PlayIndex).FirstOrDefault() == Card;
        }

        /// <summary>
        /// Whether the card meets the criteria and is the first card meeting them to be played this
        /// turn. After the play the card's own play is already in the journal; before it, no
        /// earlier play may be.
        /// </summary>
        public bool IsFirstTimeCardPlayedThisTurn(Card card, Func<Card, bool> criteria, TriggerTiming timing)
        {
            if (!criteria(card))
            {
                return false;
            }
            List<PlayCardJournalEntry> plays = Journal.PlayCardEntriesThisTurn().Where(e => criteria(e.CardPlayed)).ToList();
            if (timing == TriggerTiming.After)
            {
                return plays.Count == 1 && plays.First().CardPlayed == card;
            }
            return plays.Count == 0;
        }

        /// <summary>
        /// The active hero with the most cards in play; ties are settled by a choice.
        /// </summary>
        public IEnumerator FindHeroWithMostCardsInPlay(List<TurnTaker> storedResults)
        {
            return GameController.DetermineTurnTakersWithMostOrFewest(true, 1, 1, tt => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame, tt => FindCardsWhere(c => c.IsInPlay && c.Owner == tt).Count(), SelectionType.MostCardsInPlay, storedResults, GetCardSource());
        }

        /// <summary>
        /// The character card of the active hero with the fewest cards in play; ties are settled by
        /// a choice.
        /// </summary>
        public IEnumerator FindHeroWithFewestCardsInPlay(List<Card> storedResults)
        {
            List<TurnTaker> heroes = new List<TurnTaker>();
            yield return Run(GameController.DetermineTurnTakersWithMostOrFewest(false, 1, 1, tt => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame, tt => FindCardsWhere(c => c.IsInPlay && c.Owner == tt).Count(), SelectionType.FewestCardsInPlay, heroes, GetCardSource()));
            storedResults.AddRange(heroes.Select(tt => tt.CharacterCard));
        }

        /// <summary>
        /// The active heroes with the most cards in hand, from the given ranking on (1 is the most),
        /// numberOfHeroes of them; ties are settled by a choice.
        /// </summary>
        public IEnumerator FindHeroWithMostCardsInHand(List<TurnTaker> storedResults, int ranking = 1, int numberOfHeroes = 1)
        {
            return GameController.DetermineTurnTakersWithMostOrFewest(true, ranking, numberOfHeroes, tt => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame, tt => tt.ToHero().NumberOfCardsInHand, SelectionType.MostCardsInHand, storedResults, GetCardSource());
        }

        public bool CanDrawCards(HeroTurnTakerController hero)
        {
            return hero.CanDrawCards;
        }

        /// <summary>
        /// Whether the hero may play cards and has a card in hand that can be played now.
        /// </summary>
        public bool CanPlayCardsFromHand(HeroTurnTakerController hero)
        {
            return hero.CanPlayCards && hero.HeroTurnTaker.Hand.Cards.Any(c => GameController.CanPlayCard(FindCardController(c)) == CanPlayCardResult.CanPlay);
        }

        #endregion Finders

        #region Yes or no

        public IEnumerator MakeYesNoDecision(HeroTurnTakerController hero, SelectionType selectionType, bool requireUnanimous = false, GameAction gameAction = null, List<YesNoDecision> storedResults = null)
        {
            YesNoDecision decision = new YesNoDecision(GameController, hero, selectionType, requireUnanimous, gameAction, GetCardSource());
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }
            return GameController.MakeDecisionAction(decision);
        }

        public IEnumerator MakeYesNoCardDecision(HeroTurnTakerController hero, SelectionType selectionType, Card card, GameAction action = null, List<YesNoCardDecision> storedResults = null)
        {
            YesNoCardDecision decision = new YesNoCardDecision(GameController, hero, selectionType, card, action, GetCardSource());
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }
            return GameController.MakeDecisionAction(decision);
        }

        /// <summary>
        /// Asks the hero whether to do something amount times. canBeCancelled and allowAutoNo are
        /// taken for the callers that pass them; the engine's yes/no decisions have no setting for
        /// either.
        /// </summary>
        public IEnumerator MakeYesNoAmountDecision(HeroTurnTakerController hero, SelectionType selectionType, int amount, bool canBeCancelled = true, bool allowAutoNo = false, List<YesNoDecision> storedResults = null)
        {
            YesNoAmountDecision decision = new YesNoAmountDecision(GameController, hero, selectionType, amount, cardSource: GetCardSource());
            if (storedResults != null)
            {
                storedResults.Add(decision);
            }
            return GameController.MakeDecisionAction(decision);
        }

        /// <summary>
        /// One yes/no question that all players answer together (no single hero decides), asked
        /// only when some hero meets the criteria. The answer, if any, is added to storedResults.
        /// </summary>
        public IEnumerator MakeUnanimousDecision(Func<HeroTurnTakerController, bool> heroCriteria, SelectionType selectionType, int? amount = null, bool upTo = false, List<bool> storedResults = null)
        {
            if (!GameController.FindHeroTurnTakerControllers().Any(heroCriteria))
            {
                yield break;
            }
            YesNoAmountDecision decision = new YesNoAmountDecision(GameController, null, selectionType, amount, upTo, true, null, GetCardSource());
            yield return Run(GameController.MakeDecisionAction(decision));
            if (storedResults != null && decision.Answer.HasValue)
            {
                storedResults.Add(decision.Answer.Value);
            }
        }

        public bool DidPlayerAnswerYes(IEnumerable<YesNoDecision> storedResults)
        {
            return storedResults.Any(d => GameController.DidAnswerYes(d));
        }

        #endregion Yes or no

        #region Turn takers

        public IEnumerator SelectTurnTaker(HeroTurnTakerController hero, SelectionType selectionType, List<SelectTurnTakerDecision> storedResults, bool optional = false, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalCriteria = null)
        {
            return GameController.SelectTurnTaker(hero, selectionType, optional, allowAutoDecide, storedResults, additionalCriteria, null, GetCardSource());
        }

        public IEnumerator SelectHeroTurnTaker(HeroTurnTakerController hero, SelectionType selectionType, List<SelectTurnTakerDecision> storedResults, bool optional = false, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalCriteria = null, int? numberOfCards = null)
        {
            return GameController.SelectHeroTurnTaker(hero, selectionType, optional, allowAutoDecide, storedResults, additionalCriteria, numberOfCards, GetCardSource());
        }

        /// <summary>
        /// The hero picks turn takers that meet the criteria one at a time, and the action runs for
        /// each one picked.
        /// </summary>
        public IEnumerator SelectTurnTakersAndDoAction(HeroTurnTakerController hero, LinqTurnTakerCriteria criteria, SelectionType selectionType, Func<TurnTaker, IEnumerator> actionWithTurnTaker, int? numberOfTurnTakers = null, bool optional = false, int? requiredDecisions = null, List<SelectTurnTakerDecision> storedResults = null, bool allowAutoDecide = false)
        {
            CardSource cardSource = GetCardSource();
            SelectTurnTakersDecision decision = new SelectTurnTakersDecision(GameController, hero, criteria, selectionType, numberOfTurnTakers, optional, requiredDecisions, true, allowAutoDecide, cardSource: cardSource);
            return GameController.SelectTurnTakersAndDoAction(decision, actionWithTurnTaker, storedResults, cardSource);
        }

        public bool DidSelectTurnTaker(List<SelectTurnTakerDecision> storedResults)
        {
            return storedResults.Any(d => d.Completed && d.SelectedTurnTaker != null);
        }

        #endregion Turn takers

        #region Cards

        public IEnumerator SelectCard(HeroTurnTakerController hero, SelectionType selectionType, Func<Card, bool> criteria, List<SelectCardDecision> storedResults, bool optional = false, bool allowAutoDecide = false)
        {
            return GameController.SelectCardAndStoreResults(hero, selectionType, criteria, storedResults, optional, allowAutoDecide, cardSource: GetCardSource());
        }

        public IEnumerator SelectCard(HeroTurnTakerController hero, SelectionType selectionType, IEnumerable<Card> choices, List<SelectCardDecision> storedResults, bool optional = false, bool allowAutoDecide = false)
        {
            return GameController.SelectCardAndStoreResults(hero, selectionType, choices, storedResults, optional, allowAutoDecide, cardSource: GetCardSource());
        }

        public IEnumerator SelectCards(HeroTurnTakerController hero, SelectionType selectionType, Func<Card, bool> criteria, int numberOfCards, List<SelectCardsDecision> storedResults, bool optional = false, int? requiredDecisions = null, bool eliminateOptions = true)
        {
            return GameController.SelectCardsAndStoreResults(hero, selectionType, criteria, numberOfCards, storedResults, optional, requiredDecisions, eliminateOptions, cardSource: GetCardSource());
        }

        public Card GetSelectedCard(List<SelectCardDecision> storedResults)
        {
            return storedResults.Where(d => d.Completed && d.SelectedCard != null).Select(d => d.SelectedCard).FirstOrDefault();
        }

        public int GetNumberOfCardsSelected(List<SelectCardDecision> storedResults)
        {
            return storedResults.Count(d => d.SelectedCard != null);
        }

        public bool DidFindCard(List<Card> storedResults)
        {
            return storedResults.FirstOrDefault() != null;
        }

        public bool DoesHaveCard(List<Card> storedResults)
        {
            return storedResults.FirstOrDefault() != null;
        }

        /// <summary>
        /// The active heroes who destroyed none of their own cards in the stored destructions.
        /// </summary>
        public IEnumerable<HeroTurnTakerController> GetHeroesThatDidNotDestroyCards(List<DestroyCardAction> storedResults)
        {
            return FindActiveHeroTurnTakerControllers().Where(h => !storedResults.Any(d => d.WasCardDestroyed && d.CardToDestroy.Card.Owner == h.TurnTaker)).ToList();
        }

        #endregion Cards

        #region Numbers and functions

        public IEnumerator SelectNumber(HeroTurnTakerController hero, SelectionType selectionType, int min, int max, bool optional = false, bool allowAutoDecide = false, Func<int, bool> additionalCriteria = null, List<SelectNumberDecision> storedResults = null)
        {
            return GameController.SelectNumber(hero, selectionType, min, max, optional, allowAutoDecide, additionalCriteria, storedResults, GetCardSource());
        }

        /// <summary>
        /// The hero picks one of the functions and it runs. optionalParameters, when it is a game
        /// action, is the action the choice is about.
        /// </summary>
        public IEnumerator SelectAndPerformFunction(HeroTurnTakerController hero, IEnumerable<Function> functions, bool optional = false, List<SelectFunctionDecision> storedResults = null, object optionalParameters = null, string noSelectableFunctionMessage = null)
        {
            SelectFunctionDecision decision = new SelectFunctionDecision(GameController, hero, functions, optional, optionalParameters as GameAction, noSelectableFunctionMessage, GetCardSource());
            return GameController.SelectAndPerformFunction(decision, storedResults);
        }

        /// <summary>
        /// Each hero that meets the criteria picks one of their own functions, which then runs; a
        /// hero with none to pick gets the cannotDecideMessage. requiredDecisions and
        /// allowAutoDecide are taken for the callers that pass them: the engine always lets the
        /// order of the heroes be decided automatically.
        /// </summary>
        public IEnumerator EachPlayerSelectsFunction(Func<HeroTurnTakerController, bool> heroCriteria, Func<HeroTurnTakerController, IEnumerable<Function>> functions, bool optional = false, List<SelectFunctionDecision> storedResults = null, Func<HeroTurnTakerController, string> cannotDecideMessage = null, int? requiredDecisions = null, bool allowAutoDecide = false)
        {
            CardSource cardSource = GetCardSource();
            Func<HeroTurnTakerController, SelectFunctionDecision> decision = h => new SelectFunctionDecision(GameController, h, functions(h), optional, null, cannotDecideMessage != null ? cannotDecideMessage(h) : null, cardSource);
            return GameController.SelectFunction_ManyPlayers(heroCriteria, decision, optional, storedResults, cannotDecideMessage, cardSource);
        }

        public bool DidSelectFunction(List<SelectFunctionDecision> storedResults, HeroTurnTakerController hero)
        {
            return storedResults.Any(d => d.HeroTurnTakerController == hero && d.SelectedFunction != null);
        }

        #endregion Numbers and functions

        #region Powers and abilities

        public IEnumerator SelectAndUsePower(HeroTurnTakerController hero, bool optional = false, Func<Power, bool> powerCriteria = null, List<UsePowerDecision> storedResults = null)
        {
            return GameController.SelectAndUsePower(hero, optional, powerCriteria, 1, true, storedResults, GetCardSource());
        }

        /// <summary>
        /// The hero picks a hero, who then may use a power. optional is whether picking a hero is
        /// optional; onlyHeroesWithPowers leaves out heroes with no usable power.
        /// </summary>
        public IEnumerator SelectHeroToUsePower(HeroTurnTakerController hero, bool optional = false, bool optionalUsePower = true, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResults = null, Func<TurnTaker, bool> additionalCriteria = null, bool onlyHeroesWithPowers = true)
        {
            return GameController.SelectHeroToUsePower(hero, optional, optionalUsePower, allowAutoDecide, storedResults, additionalCriteria, onlyHeroesWithPowers, GetCardSource());
        }

        /// <summary>
        /// Uses a power printed on another card, with this card as the source.
        /// </summary>
        public IEnumerator UsePowerOnOtherCard(Card card, int powerIndex = 0)
        {
            Power power = GameController.GetAllPowersForCardController(FindCardController(card)).ElementAt(powerIndex);
            return GameController.UsePower(power, GetCardSource());
        }

        public bool WasPowerUsed(List<UsePowerDecision> storedResults)
        {
            return storedResults.Any(d => d.Completed && d.SelectedPower != null);
        }

        public IEnumerator SelectAndActivateAbility(HeroTurnTakerController hero, string abilityKey, LinqCardCriteria cardCriteria = null, List<ActivateAbilityDecision> storedResults = null, bool optional = false)
        {
            return GameController.SelectAndActivateAbility(hero, abilityKey, cardCriteria, storedResults, optional, GetCardSource());
        }

        #endregion Powers and abilities

        #region Turns

        public IEnumerator ImmediatelyEndTurn(TurnTakerController turnTakerController)
        {
            return GameController.ImmediatelyEndTurn(turnTakerController, GetCardSource());
        }

        public IEnumerator SkipToNextTurn()
        {
            return GameController.SkipToNextTurn(GetCardSource());
        }

        #endregion Turns
    }
}
