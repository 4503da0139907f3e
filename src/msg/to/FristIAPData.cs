/*
 * Payload carrying a single long login_time value.
 */
namespace msg.to
{
	public class FristIAPData
	{
		public long login_time;
		public FristIAPData()
		{
		}
	}
}
