/*
 * One gift bag entry made of three integers: id, type and num.
 */
namespace msg.to
{
	public class LimitedGiftBagEachData
	{
		public int id;
		public int type;
		public int num;
		public LimitedGiftBagEachData()
		{
		}
	}
}
