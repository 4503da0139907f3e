/*
 * Gift bag payload whose data is jagged: an array of LimitedGiftBagEachData arrays, each inner one
 * with its own length.
 */
namespace msg.to
{
	public class LimitedGiftBagData
	{
		public int ret;
		public string batch;
		public LimitedGiftBagEachData[][] data;
		public int duration_time;
		public LimitedGiftBagData()
		{
		}
	}
}
