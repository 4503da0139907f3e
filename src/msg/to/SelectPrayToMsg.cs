/*
 * Response that pairs the BaseToMsg header with a SelectPrayData payload under data.
 */
namespace msg.to
{
	public class SelectPrayToMsg : BaseToMsg
	{
		public SelectPrayData data;
		public SelectPrayToMsg()
		{
		}
	}
}
