using System;

namespace App
{
	/// <summary>
	/// Excluded from CLS compliance checks, so non-CLS languages may reject this signature.
	/// </summary>
	[CLSCompliant(false)]
	internal delegate bool RecordFilter(LargeNumber p0, PortMode p1);
}
