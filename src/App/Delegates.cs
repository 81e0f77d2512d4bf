using System;

namespace App
{
	/// <summary>
	/// A primality test, as a prime search runs it on each candidate.
	/// </summary>
	[CLSCompliant(false)]
	internal delegate bool RecordFilter(LargeNumber candidate, PortMode mode);
}
