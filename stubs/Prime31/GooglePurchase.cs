// Stand-in for Prime31's GooglePurchase: one purchase as the billing plug-in reports it, with the
// fields the files read.
public class GooglePurchase
{
	public string productId { get; set; }
	public string developerPayload { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}
