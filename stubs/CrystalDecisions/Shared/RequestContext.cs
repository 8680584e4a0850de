// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

namespace CrystalDecisions.Shared
{
	/// <summary>
	/// The request a cached report is built for. Passed to ICachedReport.GetCustomizedCacheKey.
	/// </summary>
	public class RequestContext
	{
	}
}
