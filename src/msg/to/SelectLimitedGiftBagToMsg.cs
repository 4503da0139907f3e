/*
 * Response that pairs the BaseToMsg header with a LimitedGiftBagData payload.
 */
namespace msg.to
{
	public class SelectLimitedGiftBagToMsg : BaseToMsg
	{
		public LimitedGiftBagData data;
		public SelectLimitedGiftBagToMsg()
		{
		}
	}
}
