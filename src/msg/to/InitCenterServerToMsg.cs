/*
 * Holds five URL strings from the center server and none of the BaseToMsg header fields.
 */
namespace msg.to
{
	public class InitCenterServerToMsg
	{
		public string get_session_url; //WELLPAY
		public string start_game_url; //WELLPAY
		public string get_order_id_url;
		public string get_pay_call_url;
		public string get_view_server_url;
		public InitCenterServerToMsg()
		{
		}
	}
}
