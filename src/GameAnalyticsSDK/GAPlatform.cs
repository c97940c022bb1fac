/*
 * Two enums name the target platforms, and GAPlatform puts None first, so the two enums number
 * their shared members differently.
 */
namespace GameAnalyticsSDK
{
	/// <summary>
	/// Represents the platform to be used by GameAnalytics.
	/// </summary>
	public enum GAPlatform
	{
		/// <summary>
		/// Blocks all GameAnalytics functionality until re-enabled.
		/// </summary>
		None,

		/// <summary>
		/// iOS platform.
		/// </summary>
		iOS,

		/// <summary>
		/// Android platform.
		/// </summary>
		Android

	}

	/// <summary>
	/// Helper for converting GAPlatform to GAPlatformSignUp.
	/// </summary>
	public enum GAPlatformSignUp
	{
		/// <summary>
		/// These carry default numbering with no None entry, so iOS is 0 here but 1 in GAPlatform.
		/// </summary>
		iOS,
		Android

	}

}
