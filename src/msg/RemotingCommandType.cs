/// <summary>
/// 协议类型类
/// </summary>
namespace msg
{
	/// <summary>
	/// The command codes are C# const ints, so code that uses them compiles the numbers in, and
	/// changing a value means rebuilding those callers.
	/// </summary>
	public class RemotingCommandType
	{
		/***********************************2013-06-09起备用协议***********************************/
		/**领取每日奖励**/
		public const int SELECT_DAILY_REWARD = 10001;
		public const int GET_DAILY_REWARD = 10002;
		public const int ADD_PLATFORM = 10003;
		public const int SELECT_PRAY = 10004;
		public const int SET_PRAY = 10005;
		public const int GET_PRAY = 10006;
		public const int DISCHARGE_PRAY_PLAYER_CD = 10007;
		public const int DISCHARGE_BOMB_CD = 10008;
		public const int FIRST_IAP = 10009;
		public const int LIMITED_GIFT_BAG = 10010;
		public const int SELECT_WELL_COIN = 10011;
		public const int GET_WELL_COIN = 10012;
		public const int SELECT_LEVEL_INFO = 10013;
		public const int ENTER_LEVEL = 10014;
		public const int END_LEVEL = 10015;
		/// <summary>
		/// This is the highest code. The values from 10001 up to this 10016 are consecutive, with
		/// no gaps or repeats.
		/// </summary>
		public const int CHECK_GIVE_GIFT = 10016;
		/***********************************2013-06-09起备用协议***********************************/

		public RemotingCommandType()
		{
		}
	}
}
