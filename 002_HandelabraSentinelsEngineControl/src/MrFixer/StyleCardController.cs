/*
 * Abstract base for style cards: playing one destroys the other style cards matched by its
 * criteria, and subclasses add only triggers. The UseUnityCoroutines branch either starts the
 * enumerator as a coroutine or exhausts it and yields once.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.MrFixer;
using MrFixer = Handelabra.Sentinels.Engine.Controller.MrFixer;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.MrFixer
{
	public abstract class StyleCardController : CardController
    {
        public StyleCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        { }

        public override IEnumerator Play()
        {
            // Excluding base.Card keeps the new style from destroying itself; playing Riveting
            // Crane with Alternating Tiger Claw out removes only Tiger Claw.
            IEnumerator destroyEnumerator = base.DestroyCards(base.DecisionMaker, (Card c) => c != base.Card && c.IsStyle, false, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroyEnumerator);
                yield return null;
            }
            yield break;
        }
    }
}
