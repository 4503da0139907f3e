/*
 * Payload with two integers, remaining_time and save_time.
 */
namespace msg.to
{
	public class SetPrayData
	{
		public int remaining_time;
		public int save_time;
		public SetPrayData()
		{
		}
	}
}
