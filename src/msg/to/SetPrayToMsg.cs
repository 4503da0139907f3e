/*
 * Response that pairs the BaseToMsg header with a SetPrayData payload under data.
 */
namespace msg.to
{
	public class SetPrayToMsg : BaseToMsg
	{
		public SetPrayData data;
		public SetPrayToMsg()
		{
		}
	}
}
