/*
 * A character panel that refreshes HP and the card counts every frame once it has a turn taker
 * with a character card. On a click it opens the hero detail popup for a hero other than the
 * active one, unless the game view restricts that popup.
 */
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.View
{
	public class UIHeroCharacterPanel : UICharacterPanel
	{
		private void Start()
		{
			if (turnTaker != null && turnTaker.CharacterCard != null)
			{
				UpdateHP();
				UpdateCardCounts();
			}
		}
		
		private void Update()
		{
			if (turnTaker != null && turnTaker.CharacterCard != null)
			{
				UpdateHP();
				UpdateCardCounts();
			}
		}
		
		public void OnClick()
		{
			if (turnTaker.IsHero && turnTaker != UIGameView.Instance.GameController.ActiveTurnTaker && !UIGameView.Instance.ShouldRestrictHeroDetailPopup())
			{
				UIGameView.Instance.ShowHeroDetailPopup(turnTaker as HeroTurnTaker);
			}
		}
	}
}
