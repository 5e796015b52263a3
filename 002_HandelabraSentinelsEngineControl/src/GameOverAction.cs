/*
 * Ends the game as a game action. It records the ending result and text, marks the controller as
 * game over, and removes every trigger. On a victory it also records the villain as defeated and
 * may set one view flag for a last-standing hero.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	public class GameOverAction : GameAction
	{
		public EndingResult EndingResult
		{ 
			get; 
			set;
		}

		public string EndingText
		{
			get; 
			set;
		}

		public bool ResultIsVictory
		{
			get
			{
				// Three EndingResult values count as victory; every other value reads as not a
				// victory.
				return this.EndingResult == EndingResult.VillainDestroyedVictory
					|| this.EndingResult == EndingResult.AlternateVictory
					|| this.EndingResult == EndingResult.PrematureVictory;
			}
		}

		public GameOverAction(GameController gameController, EndingResult victoryOrDefeat, string ending) : base(gameController)
		{
			this.EndingResult = victoryOrDefeat;
			this.EndingText = ending;
		}

		/// <summary>
		/// Takes the controller from the card source and also keeps the source on the action.
		/// </summary>
		public GameOverAction(CardSource cardSource, EndingResult victoryOrDefeat, string ending) : this(cardSource.GameController, victoryOrDefeat, ending)
		{
			this.CardSource = cardSource;
		}

		protected override IEnumerator DoActionOnSuccess()
		{
			Log.Debug(LogName.ResolvedAction, this.EndingText);

			this.GameController.IsGameOver = true;
			// The predicate matches every trigger, so no trigger can respond after the game ends.
			this.GameController.RemoveTriggers((trigger) => true);
			this.SetViewBooleans();

            yield return null;
		}

		private void SetViewBooleans()
		{
			if(this.ResultIsVictory)
			{
				var turnTaker = this.GameController.FindVillainTurnTakerController().TurnTaker;
				string identifier = turnTaker.CharacterCard.Identifier;
				// A non-null promo identifier takes the place of the character card's identifier
				// when the villain is recorded as defeated.
				if(turnTaker.PromoIdentifier != null)
				{
					identifier = turnTaker.PromoIdentifier;
				}

                this.GameController.SetVillainAsDefeated(identifier);

				// The flag is set only when that hero is the only one not incapacitated; the key
				// joins "HakaCharacter" with WasLastHeroStanding.
				if (this.GameController.IsOnlyNonIncapacitatedHero("Haka", "HakaCharacter"))
					this.GameController.SetBooleanInView("HakaCharacter" + GameController.WasLastHeroStanding, true);
			}
		}
	}
}
