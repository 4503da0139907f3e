/*
 * Response that pairs the BaseToMsg header with an EnterLevelData payload under data.
 */
namespace msg.to
{
	public class EnterLevelToMsg : BaseToMsg
	{
		public EnterLevelData data;
		public EnterLevelToMsg()
		{
		}
	}
}
