// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

using System;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.ReportSource
{
	/// <summary>
	/// A component that creates report documents that a cache may keep.
	/// </summary>
	public interface ICachedReport
	{
		/// <summary>Whether the created reports may be cached.</summary>
		bool IsCacheable { get; set; }

		/// <summary>Whether cached reports share database logon information.</summary>
		bool ShareDBLogonInfo { get; set; }

		/// <summary>How long a cached report is kept.</summary>
		TimeSpan CacheTimeOut { get; set; }

		/// <summary>Creates a new report document.</summary>
		ReportDocument CreateReport();

		/// <summary>Returns a cache key for the request, or null for the default key.</summary>
		string GetCustomizedCacheKey(RequestContext request);
	}

	/// <summary>
	/// Defaults for cached reports.
	/// </summary>
	public static class CachedReportConstants
	{
		/// <summary>Default time a cached report is kept: ten minutes.</summary>
		public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromMinutes(10);
	}
}
