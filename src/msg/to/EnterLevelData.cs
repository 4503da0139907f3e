/*
 * Payload that nests a SelectLevelInfoData under level_info, next to its own ret code.
 */
namespace msg.to
{
	public class EnterLevelData
	{
		public SelectLevelInfoData level_info;
		public int ret;
		public EnterLevelData()
		{
		}
	}
}
