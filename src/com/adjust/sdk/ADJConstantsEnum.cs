namespace com.adjust.sdk
{
	public enum AdjustEnvironment {
		Sandbox, // Use this value when you are testing your SDK integration.
		Production // USe this value when your app is in the live/production mode and is releases to the general public.
	}
	
	public enum AdjustLogLevel {
		/// <summary>
		/// Verbose starts at 1, so 0 is not a defined level.
		/// </summary>
		Verbose = 1,
		Debug,
		Info,
		Warn,
		Error,
		Assert
	}
}
