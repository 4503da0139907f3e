/*
 * Version response, not derived from BaseToMsg, that mixes a string return_code with the int
 * fields ret and update_level.
 */
namespace msg.to
{
	public class UpdateVersionToMsg
	{
		public string return_code;

		public string version;
		public string title;
		public string desc;
		public int ret;
		public int update_level;
		public string scanning;
	}
}
