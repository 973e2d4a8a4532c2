namespace ADXAddIn8x8
{
	/// <summary>
	/// Summary description for Messages.
	/// </summary>
	public static class Messages
	{
		/// <summary>
		/// These texts show the state of the login to the phone service.
		/// </summary>
		public static class Configuration
		{
			/// <summary>
			/// Log on was OK
			/// </summary>
			public const string logonOK = "Logged in";

			/// <summary>
			/// zaltatro is not logged on
			/// </summary>
			public const string notLoggedOn = "Logged out";

			/// <summary>
			/// Logon is in progress
			/// </summary>
			public const string logonInProgress = "Logging in...";

			/// <summary>
			/// Log on failed
			/// </summary>
			public const string logonFailed = "Login failed";

			/// <summary>
			/// Chooser UI Item text for changing the extension
			/// </summary>
			public const string chooseExtension = "Choose extension";
		}

		/// <summary>
		/// Related to the status of the dial out button
		/// </summary>
		public static class DialOut
		{
			/// <summary>
			/// Call status text
			/// </summary>
			public const string callStatus = "Call status:  ";

			/// <summary>
			/// Off hook means the phone is about to initiate a call to the other party
			/// </summary>
			public const string offHook = "Off hook";

			/// <summary>
			/// TAPI status - call placed
			/// </summary>
			public const string callPlaced = "Call placed";

			/// <summary>
			/// TAPI status - error in call placement
			/// </summary>
			public const string callError = "Error in placing call";

			/// <summary>
			/// This is the call state shown after a call has ended.
			/// </summary>
			public const string disconnected = "Disconnected";

		}
	}
}
