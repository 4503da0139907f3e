/*
 * Response that pairs the BaseToMsg header with a SelectLevelInfoData payload.
 */
namespace msg.to
{
	public class SelectLevelInfoToMsg : BaseToMsg
	{
		public SelectLevelInfoData data;
		public SelectLevelInfoToMsg()
		{
		}
	}
}
