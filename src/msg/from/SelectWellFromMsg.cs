/*
 * Request with a coop string; device_id is filled when the request is constructed.
 */
namespace msg.from
{
	public class SelectWellFromMsg : BaseFromMsg
	{
		public string coop;
		public SelectWellFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
