/*
 * Level record with string ids and, for each of two modes, a time and an integer array.
 */
namespace msg.to
{
	public class SelectLevelInfoData
	{
		public string id;
		public string user_id;
		public int mode1_time;
		public int mode2_time;
		public int[] mode1;
		public int[] mode2;
		public SelectLevelInfoData()
		{
		}
	}
}
