/*
 * Reads and writes string values under HKEY_CURRENT_USER\Software\<company>\<application>. The
 * company and application names start as built-in defaults and are replaced by the executing
 * assembly's company and product attributes when present. GetString returns an empty string when
 * the company key, the application key or the value is missing. SetRegistryValue creates missing
 * keys and traces any exception instead of throwing.
 */
using System;
using Microsoft.Win32;
using System.Reflection;

namespace AlveTra.AutoAnalysis
{
	/// <summary>
	/// Summary description for RegistryReader.
	/// </summary>
	public class RegistryReader
	{
		#region Private Variables
		private static string companyKey	= "Alvetra Corporation";
		private static string softwareKey   = "Software";
		private static string applicationKey = "Alvetra Autoanalysis System";
		#endregion

		/// <summary>
		/// Stops at the first missing attribute, so a missing product attribute leaves the default
		/// application name even after the company name has been replaced.
		/// </summary>
		static RegistryReader()
		{
			Assembly ass = Assembly.GetExecutingAssembly();
			if (ass == null) return;

			AssemblyCompanyAttribute coAttr = Attribute.GetCustomAttribute(ass,
				typeof(AssemblyCompanyAttribute)) as AssemblyCompanyAttribute;
			if (coAttr == null) return;
			companyKey = coAttr.Company;

			AssemblyProductAttribute prodAttr = Attribute.GetCustomAttribute(ass,
				typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
			if (prodAttr == null) return;
			applicationKey = prodAttr.Product;
		}

		#region Public Static Methods
		public static string GetString(string key)
		{
			RegistryKey t1 = Registry.CurrentUser.OpenSubKey(softwareKey).OpenSubKey(companyKey);
			if (t1 != null)
			{
				RegistryKey t2 = t1.OpenSubKey(applicationKey);
				if (t2 != null)
				{
					// Names are matched with case-sensitive string equality, so a name that
					// differs only in case is not found.
					string[] names = t2.GetValueNames();
					foreach (string name in names)
						if (name == key)
							return (string) t2.GetValue(name);
				}
			}
			return String.Empty;
		}
		public static void SetRegistryValue(string theName, string theValue)
		{
			try
			{
				RegistryKey softKey = Registry.CurrentUser.OpenSubKey(softwareKey, true) as RegistryKey;
				// The local variable hides the static field, so the field is reached through the
				// class name.
				RegistryKey companyKey = softKey.OpenSubKey(RegistryReader.companyKey, true) as RegistryKey;
				if (companyKey == null)
					companyKey = softKey.CreateSubKey(RegistryReader.companyKey) as RegistryKey;
				if (companyKey == null)
					return;
				RegistryKey appKey = companyKey.OpenSubKey(applicationKey, true) as RegistryKey;
				if (appKey == null)
					appKey = companyKey.CreateSubKey(applicationKey) as RegistryKey;
				if (appKey == null)
					return;
				appKey.SetValue(theName, theValue);
				return;
			}
			catch (Exception x)
			{
				// The failure is only traced; the caller gets no sign that the value was not
				// written.
				Tracer.TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, x.ToString());
				return;
			}
		}
		#endregion
	}
}
