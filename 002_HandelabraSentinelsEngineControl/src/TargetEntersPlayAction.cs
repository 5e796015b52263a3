/*
 * Describes a game action announcing that a target card is entering play.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Runtime.CompilerServices;
namespace Handelabra.Sentinels.Engine.Controller
{
	public class TargetEntersPlayAction : GameAction
	{
		public Card TargetEnteringPlay { get; set; }
		public TargetEntersPlayAction(GameController gameController, Card target) : base(gameController)
		{
			this.TargetEnteringPlay = target;
		}
		public TargetEntersPlayAction(CardSource cardSource, Card target) : this(cardSource.GameController, target)
		{
			base.CardSource = cardSource;
		}
		/// <summary>
		/// TargetEnteringPlay must be non-null, because its title is read directly.
		/// </summary>
		public override string ToString()
		{
			return "[TargetEntersPlayAction: TargetEnteringPlay=" + (this.TargetEnteringPlay.Title + "]");
		}
		/// <summary>
		/// Success changes no state. The coroutine only yields null once.
		/// </summary>
		protected override IEnumerator DoActionOnSuccess()
		{
			yield return null;
		}
	}
}
