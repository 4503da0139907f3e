/*
 * Response whose data reuses SelectLevelInfoData, the same shape that the level-info query
 * returns.
 */
namespace msg.to
{
	public class EndLevelToMsg : BaseToMsg
	{
		public SelectLevelInfoData data;
		public EndLevelToMsg()
		{
		}
	}
}
