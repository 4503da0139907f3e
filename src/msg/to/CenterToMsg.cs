/*
 * Declares two response types. VipData is a set of integer counters nested inside the well
 * responses. CreateOrderToMsg holds order-creation fields and a string return_code.
 */
namespace msg.to
{
	public class VipData
	{
		public int amount;
		public int energy;
		public int energy_time;
		public int sweeping;
		public int fortune_time;
		public int fortune_gole;

		public VipData() {
		}
	}
}

namespace msg.to
{
	public class CreateOrderToMsg
	{

		/***WELLPAY***/
		public string order_id; //WELLPAY
		public string access_token; //WELLPAY
		public string refresh_token; //WELLPAY
		
		public string url_360;

		public string return_code;
	}
}
