/*
 * Fills a damage summary box from a DealDamageAction. The damage type's enum name selects the
 * sprite and the amount is printed as text. Small card views for the source and the target are
 * created inside their containers, each only when that card is present.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UIDealDamageInfoBox : MonoBehaviour
    {
		public UIPanel Panel;
		public UISprite DamageTypeSprite;
		public UILabel DamageAmountLabel;
		public UIWidget SourceContainer;
		public UIWidget TargetContainer;

		public void ConfigureWithAction(Engine.Controller.DealDamageAction action)
        {
	        DamageTypeSprite.spriteName = action.DamageType.ToString();
	        DamageAmountLabel.text = action.Amount.ToString();

	        if (action.DamageSource != null)
	        {
		        UICardViewFactory.CreateCard(action.DamageSource, UICardViewFactory.CardType.SmallCard,
			        SourceContainer.gameObject, true, true, false, false, false);
	        }

	        if (action.Target != null)
	        {
		        UICardViewFactory.CreateCard(action.Target, UICardViewFactory.CardType.SmallCard,
			        TargetContainer.gameObject, true, true, false, false, false);
	        }
        }
    }
}
