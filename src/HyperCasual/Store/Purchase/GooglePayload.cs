/*
 * Plain data holder pairing a JSON string with a signature string.
 */
namespace HyperCasual.Store.Purchase
{
	public class GooglePayload
	{
		public string json;
		public string signature;
	}
}
