namespace App
{
	/// <summary>
	/// Six port states; each state has a distinct alternate member beside it.
	/// </summary>
	internal enum PortMode
	{
		Open,
		OpenAlt,
		Closed,
		ClosedAlt,
		Pending,
		PendingAlt
	}
}
