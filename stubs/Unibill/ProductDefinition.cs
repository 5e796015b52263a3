// Stand-in for Unibill.ProductDefinition (Unibill): a product id and its purchase type.
namespace Unibill
{
	public class ProductDefinition
	{
		public string Id { get; private set; }
		public PurchaseType Type { get; private set; }

		public ProductDefinition(string id, PurchaseType type)
		{
			Id = id;
			Type = type;
		}
	}
}
