/*
 * Base request payload holding only device_id; the base constructor leaves it null, so derived
 * constructors assign it.
 */
namespace msg.from
{
	public class BaseFromMsg
	{
		public string device_id;
		public BaseFromMsg()
		{
		}
	}
}
