namespace SSL
{
	/// <summary>
	/// Word constants; the craft list files import it under the alias W and use none yet.
	/// </summary>
	public static class Word
	{
	}
}
