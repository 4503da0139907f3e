/*
 * Response that pairs the BaseToMsg header with a FristIAPData payload under data.
 */
namespace msg.to
{
	public class FristIAPToMsg : BaseToMsg
	{
		public FristIAPData data;
		public FristIAPToMsg()
		{
		}
	}
}
