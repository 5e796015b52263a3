/*
 * Card controller whose play heals its hero's character card by 1, and whose power lets the player
 * pick melee, fire or radiant, then deal 3 damage of that type to one chosen target. Each engine
 * action is built as an IEnumerator and then either yielded through the engine's coroutine runner
 * or run to completion with ExhaustCoroutine, depending on UseUnityCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class AbsolutionCardController : CardController
	{
		public AbsolutionCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}
		public override IEnumerator Play()
		{

			//卡牌效果：自我回复1点体力
			IEnumerator coroutine1 = GainHP(this.CharacterCard, 1);
			// Both branches finish the heal before the method ends; the non-Unity branch runs it
			// at once and then yields null a single time.
			if(UseUnityCoroutines) yield return this.GameController.StartCoroutine(coroutine1);
			else
			{
				this.GameController.ExhaustCoroutine(coroutine1);
				yield return null;
			}

			yield break;
		}
		//实现卡牌能力
		public override IEnumerator UsePower(int index = 0)
		{
			//卡牌效果：选择近战、火焰或光耀伤害类型；对一个目标造成3点此类型伤害
			List<SelectDamageTypeDecision> storedTypeResults = new List<SelectDamageTypeDecision>();
			IEnumerator coroutine0 = SelectDamageType(this.HeroTurnTakerController, storedTypeResults, new DamageType[]
			{
				DamageType.Melee,
				DamageType.Fire,
				DamageType.Radiant
			}, null);
			if(UseUnityCoroutines) yield return this.GameController.StartCoroutine(coroutine0);
			else
			{
				this.GameController.ExhaustCoroutine(coroutine0);
				yield return null;
			}
			// Reads the type from the first completed decision that SelectDamageType stored in the
			// list; LINQ's First throws if no stored decision is completed.
			DamageType damageType = storedTypeResults.First((SelectDamageTypeDecision d) => d.Completed).SelectedDamageType.Value;
			// The hero character card is the source, and the single target is chosen when this
			// coroutine runs, for 3 damage of the type picked above.
			IEnumerator coroutine1 = SelectTargetAndDealDamage(this.CharacterCard, 3, damageType, false, false, null, null, null, false, false, null, null, false, null);
			if(UseUnityCoroutines) yield return this.GameController.StartCoroutine(coroutine1);
			else
			{
				this.GameController.ExhaustCoroutine(coroutine1);
				yield return null;
			}
			yield break;
		}
	}
}
