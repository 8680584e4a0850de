using System;

namespace AlveTra.AutoAnalysis.Properties
{
	/// <summary>
	/// Which temperature axes the strip chart shows.
	/// </summary>
	[Flags]
	public enum TempAxesVisibility
	{
		None = 0,
		Fahrenheit = 1,
		Celsius = 2,
		Both = Fahrenheit | Celsius
	}
}
