namespace App
{
	/// <summary>
	/// How sure a primality test must be: it sets how many rounds the test runs.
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
