using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;

namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
	// Tachyon deals one target 2 melee damage.
	// If that target dealt damage to Tachyon since her last turn, Tachyon deals it 2 sonic damage.
    public class SupersonicResponseCardController : CardController
    {
		public SupersonicResponseCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
			this.SpecialStringMaker.ShowDamageTaken(this.CharacterCard, new LinqCardCriteria((Card c) => c.IsTarget, "targets", false, false), null, false, () => true, this.TurnTaker, null, false, false, true);
		}

        public override IEnumerator Play()
		{
		    // Tachyon deals one target 2 melee damage.
            List<SelectCardDecision> target = new List<SelectCardDecision>();
            Func<Card, IEnumerable<DealDamageAction>> followUp = delegate (Card c)
            {
                if (HasTargetDealtDamageToTachyonSinceHerLastTurn(c))
                {
                    var source = GetCardSource();
                    DealDamageAction sonicOrFireDamage = new DealDamageAction(source, this.CharacterCard, c, 2, DamageType.Sonic);

                    return new DealDamageAction[1] { sonicOrFireDamage };
                }
                return null;
            };

            IEnumerator dealDamageE = SelectTargetAndDealDamage(this.CharacterCard, (Card card) => 2, DamageType.Melee, false, false, null, target, null, false, false, followUp);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}

			if (target.FirstOrDefault() != null && target.FirstOrDefault().SelectedCard != null)
			{
				Card selectedTarget = target.FirstOrDefault().SelectedCard;

				if (HasTargetDealtDamageToTachyonSinceHerLastTurn(selectedTarget)){
		    		// If that target dealt damage to Tachyon since her last turn, Tachyon deals it 2 sonic damage.
					IEnumerator dealDamageE2 = DealDamage(this.CharacterCard, selectedTarget, 2, DamageType.Sonic);

					if (base.UseUnityCoroutines)
					{
						yield return base.GameController.StartCoroutine(dealDamageE2);
					}
					else
					{
						base.GameController.ExhaustCoroutine(dealDamageE2);
						yield return null;
					}
				}
			}
		}

		private IEnumerable<Card> GetTargetsThatHaveDealtDamageToTachyonSinceHerLastTurn()
		{
		    return (from e in base.GameController.Game.Journal.DealDamageEntriesToTargetSinceLastTurn(this.CharacterCard, base.TurnTaker)
				    where HasTargetDealtDamageToTachyonSinceHerLastTurn(e.SourceCard)
				    select e.SourceCard).Distinct();
		}

		private bool HasTargetDealtDamageToTachyonSinceHerLastTurn(Card target)
		{
		    if (target.IsTarget)
		    {
			    var lastDamage =
				    base.GameController.Game.Journal.DealDamageEntriesFromCardToCardSinceLastTurn(target,
						    this.CharacterCard, this.TurnTaker).LastOrDefault(d=> d.Amount > 0);
			    if (lastDamage != null && target.IsInPlayAndNotUnderCard)
			    {
				    int? damageIndex = base.GameController.Game.Journal.GetEntryIndex(lastDamage);

				    var playCardEntry =
					    (from c in base.GameController.Game.Journal.PlayCardEntries()
						    where c.CardPlayed == target
						    select c).LastOrDefault();

				    if (playCardEntry != null)
				    {
					    int? cardPlayedIndex = base.GameController.Game.Journal.GetEntryIndex(playCardEntry);
					    if (damageIndex > cardPlayedIndex)
					    {
						    return true;
					    }
				    }
				    else
				    {
					    return true;
				    }
			    }
		    }

		    return false;
		}
    }
}
