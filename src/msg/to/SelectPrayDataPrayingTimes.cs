/*
 * Four integer counters, one per field, named bomb_type1 through bomb_type4.
 */
namespace msg.to
{
	public class SelectPrayDataPrayingTimes
	{
		public int bomb_type1;
		public int bomb_type2;
		public int bomb_type3;
		public int bomb_type4;
		public SelectPrayDataPrayingTimes()
		{
		}
	}
}
