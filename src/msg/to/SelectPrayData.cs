/*
 * Pray query payload: a friends array plus one praying_times record.
 */
namespace msg.to
{
	public class SelectPrayData
	{
		public SelectPrayDataFriends[] friends;
		public SelectPrayDataPrayingTimes praying_times;
		public SelectPrayData()
		{
		}
	}
}
