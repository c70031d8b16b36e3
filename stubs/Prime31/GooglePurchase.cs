// Stands in for Prime31's GooglePurchase: one purchase of a product.
namespace Prime31 {
	public class GooglePurchase {
		public string orderId;
		public string productId;
		public string purchaseToken;
	}
}
