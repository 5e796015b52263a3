/*
 * Sets up this turn taker's opening board according to which character card controller is in use.
 * The base character plays up to {H} Zombie cards from the deck, and the SkinWalker variant plays
 * the PouchOfBones card. Any other controller plays nothing, and in every case the deck is
 * shuffled last. Each step is a coroutine run through the UseUnityCoroutines switch before the
 * next one starts.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
	public class GloomWeaverTurnTakerController : TurnTakerController
	{
		public GloomWeaverTurnTakerController(TurnTaker turnTaker, GameController gameController)
			: base(turnTaker, gameController)
		{
		}

		//	At the start of the game, play {H} [Zombie] cards
		//	from the deck.
		public override IEnumerator StartGame()
		{
			if (CharacterCardController is GloomWeaverCharacterCardController)
			{
				int numberOfZombies = GameController.Game.H;
				// Takes the first H zombies in the order Deck.Cards gives them, so with H = 3 and
				// only two zombies in the deck, both are played and nothing fails. ToList fixes
				// the choice before any card is played.
				List<Card> zombies = TurnTaker.Deck.Cards.Where((Card card) => card.IsZombie).Take(numberOfZombies).ToList();

				foreach (Card zombie in zombies)
				{
					IEnumerator playE = GameController.PlayCard(this, zombie, true, null, false, null);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(playE);
					}
					else
					{
						GameController.ExhaustCoroutine(playE);
						yield return null;
					}
				}
			}
			else if (CharacterCardController is GloomWeaverSkinWalkerCharacterCardController)
			{
				CardController bones = GameController.FindCardController("PouchOfBones");
				IEnumerator e = GameController.PlayCard(this, bones.Card, true, null, false, new CardSource(CharacterCardController));
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(e);
				}
				else
				{
					GameController.ExhaustCoroutine(e);
					yield return null;
				}
			}



			//	Then shuffle the deck
			IEnumerator coroutine2 = GameController.ShuffleCards(TurnTaker.Deck, new CardSource(this.CharacterCardController));
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine2);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine2);
				yield return null;
			}
		}

	}
}
