using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	public class MaskOfTheMatriarchCardController : CardController
	{
		public MaskOfTheMatriarchCardController (Card card, TurnTakerController turnTakerController) : base (card, turnTakerController)
		{
		}

		/// <summary>
		/// Fowl and the mask itself never set off the extra play, and it happens at most once per
		/// turn. That keeps the top-card play from starting a chain.
		/// </summary>
		public override void AddTriggers ()
		{
			// The first time each turn a non-fowl villain card other than this one is played, play the top card of the villain deck.
			base.AddTrigger<PlayCardAction> (p => IsFirstTimeCardPlayedThisTurn (p.CardToPlay, c => c.IsVillain && !c.IsFowl && c != base.Card, TriggerTiming.After) ,PlayTheTopCardOfTheVillainDeckWithMessageResponse, TriggerType.PlayCard, TriggerTiming.After, ActionDescription.Unspecified, false, true, null);

			// At the start of your turn, The Matriarch regains 2 HP.
			base.AddStartOfTurnTrigger (TurnTaker, p => GainHP (CharacterCard, 2), TriggerType.GainHP);

		}
	}
}
