using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class TomeOfTheUnknowableCardController : CardController
	{
		public TomeOfTheUnknowableCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			// The status text only checks the trash, since the destroy trigger plays Condemnation
			// from nowhere else.
			SpecialStringMaker.ShowIfElseSpecialString(() => TurnTaker.Trash.Cards.Any(c => c.Identifier == "Condemnation"), () => "Condemnation is in the villain trash.", () => "Condemnation is not in the villain trash.");
		}


		public override void AddTriggers()
		{
            //Whenever a card is drawn, play the top card of the villain deck.
            AddTrigger<DrawCardAction>((DrawCardAction d) => d.IsSuccessful, PlayTheTopCardOfTheVillainDeckWithMessageResponse, TriggerType.PlayCard, TriggerTiming.After);

            //When this card is destroyed, play Condemnation from the villain trash.
            AddWhenDestroyedTrigger((DestroyCardAction d) => PlayCardFromLocation(TurnTaker.Trash, "Condemnation"), TriggerType.PlayCard);
		}
	}
}
