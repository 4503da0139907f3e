/*
 * Daily reward payload: last_time, login_day and a day_data integer array.
 */
namespace msg.to
{
	public class GetData
	{
		public int last_time;
		public int[] day_data;
		public int login_day;
		public GetData()
		{
		}
	}
}
