/*
 * Daily reward query payload: a jagged integer array all_data, plus last_time and login_day.
 */
namespace msg.to
{
	public class SelectData
	{
		public int[][] all_data;
		public int last_time;
		public int login_day;
		public SelectData()
		{
		}
	}
}
