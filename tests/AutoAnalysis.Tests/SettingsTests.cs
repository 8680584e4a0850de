/*
 * Round-trips Settings and RegionalSettings through their XML files under a throwaway
 * XDG_CONFIG_HOME.
 */
using System;
using System.IO;
using AlveTra.Configuration;
using AlveTra.Polyglot;
using Xunit;

namespace AutoAnalysis.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SettingsAndRegionalSettingsComeBackFromTheirFiles()
		{
			string home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			// The settings files are found through XDG_CONFIG_HOME, so a fresh folder keeps this
			// test away from the fixture's home; the old value is restored in finally.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			try
			{
				// With no files in the new folder, both Load calls return null.
				Assert.Null(Settings.Load());
				Assert.Null(RegionalSettings.Load());

				new Settings { ShowStartScreen = false, UserName = "Ann", CompanyName = "Acme", DeviceControlTemeratureUnit = 'F' }.Save();
				var regional = new RegionalSettings { SelectedLanguage = "de", TermeratureScale = TermeratureScale.Celsius };
				regional.SupportedLanguages.Add("de");
				regional.Save();

				Settings settings = Settings.Load();
				Assert.False(settings.ShowStartScreen);
				// ShowMissingRegInfo was never set, so the true read back is the value a new
				// Settings carries through the save.
				Assert.True(settings.ShowMissingRegInfo);
				Assert.Equal("Ann", settings.UserName);
				Assert.Equal("Acme", settings.CompanyName);
				Assert.Equal('F', settings.DeviceControlTemeratureUnit);
				regional = RegionalSettings.Load();
				Assert.Equal("de", regional.SelectedLanguage);
				Assert.Equal(TermeratureScale.Celsius, regional.TermeratureScale);
				Assert.Equal(new[] { "de" }, regional.SupportedLanguages);
				// The file lands in an Autoanalysis folder under the config home.
				Assert.True(File.Exists(Path.Combine(home, "Autoanalysis", "Settings.xml")));
			}
			finally
			{
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
				Directory.Delete(home, true);
			}
		}
	}
}
