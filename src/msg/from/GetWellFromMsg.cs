/*
 * Request with a coop string; constructing it stamps device_id from UUID.getUUID().
 */
namespace msg.from
{
	public class GetWellFromMsg : BaseFromMsg
	{
		public string coop;
		public GetWellFromMsg()
		{
            device_id = UUID.getUUID();
		}
	}
}
