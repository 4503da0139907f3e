/*
 * Order validation response: return_code and receipt_idx as strings, ret and gems as integers,
 * plus product_id.
 */
namespace msg.to
{
	public class ValidateOrderToMsg
	{
		public string return_code;
		public int ret;
		public string product_id;
		public string receipt_idx;
		public int gems;
	}
}
