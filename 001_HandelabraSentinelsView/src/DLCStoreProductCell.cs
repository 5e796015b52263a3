/*
 * A Unity cell that shows one DLC product's localized title and a sprite named after its
 * identifier, and raises onProductSelected when clicked, but only for a product that is available.
 */
using System;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class DLCStoreProductCell : MonoBehaviour
	{
		#region Public Types

		public delegate void Action<T>(T obj);

		public event Action<Product> onProductSelected;

		#endregion

		#region Public Members

		public UILabel TitleLabel;
		public UISprite ImageSprite;

		#endregion

		#region Private Members

		[NonSerialized]
		private Product _product;

		#endregion

		#region Unity Functions

		void Start()
		{
		}

		void Update()
		{
			// Run every frame, so the label moves between the localized title and "Coming Soon!"
			// as the stored product's availability changes.
			UpdateTitleLabel();
		}

		#endregion

		public void ConfigureWithProduct(Product product)
		{
			if (product.Available) {
				TitleLabel.text = DLCHelper.LocalizedTitleForProduct(product);
				ImageSprite.spriteName = product.Identifier;
				this.GetComponent<UIWidget>().alpha = 1f;
			}
			else {
				ImageSprite.spriteName = null;
			}
			_product = product;
			UpdateTitleLabel();
		}

		void UpdateTitleLabel()
		{
			if (_product != null && _product.Available) {
				TitleLabel.text = DLCHelper.LocalizedTitleForProduct(_product);
			}
			else {
				TitleLabel.text = "Coming Soon!";
			}
		}

		public void OnClick()
		{
			// Clicks do nothing until a product has been configured and is available.
			if (onProductSelected != null && _product != null && _product.Available) {
				onProductSelected(_product);
			}
		}

	}
}
