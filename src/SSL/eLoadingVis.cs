namespace SSL
{
	/// <summary>
	/// What the loading dialog shows. The four shown kinds index the dialog's layoutRoot and
	/// icon_Loading arrays, so they are 0 to 3; None shows nothing and comes after them.
	/// </summary>
	public enum eLoadingVis
	{
		Data = 0,
		Network = 1,
		Battle = 2,
		DataWait = 3,
		None = 4
	}
}
