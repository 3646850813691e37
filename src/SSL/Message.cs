namespace SSL
{
	/// <summary>
	/// Mailbox constants.
	/// </summary>
	public static class Message
	{
		public static class CONST
		{
			/// <summary>
			/// Days a message is kept before it expires.
			/// </summary>
			public const int SAVE_MSG_7DAY = 7;
		}
	}
}
