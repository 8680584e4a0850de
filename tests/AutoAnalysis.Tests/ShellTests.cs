using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Document;
using AlveTra.AutoAnalysis.Properties;
using AlveTra.Configuration;
using AlveTra.Polyglot;
using Xunit;

namespace AutoAnalysis.Tests
{
	/// <summary>
	/// The program's shell: language, temperature scale, panels, window layout, about and
	/// upgrade check, help, registration and the Launcher, each through MainForm's own handlers.
	/// </summary>
	[Collection("Program")]
	public class ShellTests
	{
		private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		private readonly ProgramFixture _program;
		private readonly string _folder = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);

		public ShellTests(ProgramFixture program)
		{
			_program = program;
		}

		private void Click(string handler)
		{
			MethodInfo method = typeof(MainForm).GetMethods(Private).Single(m => m.Name == handler && m.GetParameters().Length == 2);
			_program.Ui(() => method.Invoke(_program.Form, new object[] { null, null }));
		}

		private T Field<T>(string name)
		{
			return (T)typeof(MainForm).GetField(name, Private).GetValue(_program.Form);
		}

		private string Saved(string file)
		{
			return File.ReadAllText(Path.Combine(_program.Home, "Autoanalysis", file));
		}

		/// <summary>
		/// Queues an answer to the program's error message box that keeps its text.
		/// </summary>
		private List<string> AnswerErrors(int count)
		{
			var texts = new List<string>();
			for (int i = 0; i < count; i++)
				_program.Answer(dialog =>
				{
					texts.Add(dialog.Text + ": " + dialog.GetType().GetField("msgbox_text", Private).GetValue(dialog));
					dialog.DialogResult = DialogResult.OK;
				});
			return texts;
		}

		[Fact]
		public void LanguageMenuReloadsTheMainWindowAndOpenDialogsAndKeepsTheChoice()
		{
			// RegionalManager lists the culture folders beside the entry assembly; the test host has
			// none, so the language of the satellite beside the program is added as that scan adds it.
			Assert.True(File.Exists(Path.Combine(_folder, "de", "AutoAnalysis.resources.dll")));
			var found = (List<Tuple<string, string>>)typeof(RegionalManager).GetField("_availableLanguages", Private).GetValue(RegionalManager.Instance);
			if (!found.Any(language => language.Item1 == "de"))
				found.Add(Tuple.Create("de", new CultureInfo("de").NativeName));
			MenuItem languages = Field<MenuItem>("mitLanguages");
			MethodInfo loadLanguageMenu = typeof(MainForm).GetMethod("LoadLanguageMenu", Private);
			_program.Ui(() =>
			{
				languages.MenuItems.Clear();
				loadLanguageMenu.Invoke(null, null);
				MainForm.OnShowChartControl();
			});
			MenuItem[] items = languages.MenuItems.Cast<MenuItem>().ToArray();
			Assert.Equal(new[] { "English", "Deutsch" }, items.Select(item => item.Text));

			_program.Ui(() => items[1].PerformClick());
			Assert.Equal("Datei", _program.Ui(() => _program.Form.Menu.MenuItems[0].Text));
			Assert.Equal("Start/Fortsetzen...", _program.Ui(() => MainForm.ChartControlDialog.StartButton.Text));
			Assert.True(items[1].Checked);
			Click("OnClosing");
			Assert.Contains("SelectedLanguage=\"de\"", Saved("RegionalSettings.xml"));

			_program.Ui(() => items[0].PerformClick());
			Assert.Equal("File", _program.Ui(() => _program.Form.Menu.MenuItems[0].Text));
			Assert.Equal("Start/Resume...", _program.Ui(() => MainForm.ChartControlDialog.StartButton.Text));
			_program.Ui(() => MainForm.ChartControlDialog.Hide());
			Click("OnClosing");
			Assert.Contains("SelectedLanguage=\"en\"", Saved("RegionalSettings.xml"));
		}

		[Fact]
		public void TemperatureScaleSetsNewDocumentsAndTheDeviceDialogAndIsKept()
		{
			Click("OnCelsiusClick");
			Assert.True(Field<MenuItem>("_mnuCelsius").Checked);
			Assert.False(Field<MenuItem>("_mnuFahrenheit").Checked);
			_program.Ui(() => MainForm.OnNewSessionDocument());
			var global = (GlobalProperties)MainForm.CurrentDocument.StripChartViewer.AppearanceSettings[0];
			Assert.Equal(TempAxesVisibility.Celsius, global.TempAxesVisibility);

			// The device dialog takes the scale the first time it opens, as on a first run, over the
			// unit it would show otherwise.
			MainForm.Settings.FirstLoadDeviceControlTemeratureUnit = new Settings().FirstLoadDeviceControlTemeratureUnit;
			MainForm.Settings.DeviceControlTemeratureUnit = 'F';
			_program.Ui(() => new DeviceControlForm().Dispose());
			Assert.Equal('C', MainForm.Settings.DeviceControlTemeratureUnit);
			Assert.False(MainForm.Settings.FirstLoadDeviceControlTemeratureUnit);

			Click("OnClosing");
			Assert.Contains("TermeratureScale=\"Celsius\"", Saved("RegionalSettings.xml"));
			Click("OnFahrenheitClick");
			Click("OnClosing");
			Assert.Contains("TermeratureScale=\"Fahrenheit\"", Saved("RegionalSettings.xml"));
		}

		[Fact]
		public void PanelsHideAndShowAndTheStartScreenFlagIsKept()
		{
			Control[] panels = { Field<ToolBar>("toolBar"), Field<Panel>("pnlController"), Field<Panel>("pnlFooter") };
			string[] handlers = { "mitShowToolbar_Click", "mitShowLeftPanel_Click", "mitShowTestInformation_Click" };
			foreach (bool shown in new[] { false, true })
			{
				foreach (string handler in handlers)
					Click(handler);
				Assert.All(panels, panel => Assert.Equal(shown, _program.Ui(() => panel.Visible)));
				Assert.Equal(shown, Field<MenuItem>("mitShowToolbar").Checked);
			}

			bool atStart = MainForm.Settings.ShowStartScreen;
			Click("mitShowStartScreenAtStartup_Click");
			Click("OnClosing");
			Assert.Equal(!atStart, Settings.Load().ShowStartScreen);
			Click("mitShowStartScreenAtStartup_Click");
			Click("OnClosing");
			Assert.Equal(atStart, Settings.Load().ShowStartScreen);
		}

		[Fact]
		public void WindowLayoutSwitchesBetweenTabsAndMdiAndArrangesTheWindows()
		{
			var documents = (ArrayList)typeof(MainForm).GetField("_documentList", Private).GetValue(null);
			MenuItem cascade = Field<MenuItem>("mitCascade");
			TabControl tabs = Field<TabControl>("tabControl");
			// Closing a selected page but the last: Mono's tab control kept its index, showed no page
			// and raised nothing, and the closed document stayed the current one.
			_program.Answer(dialog => dialog.DialogResult = DialogResult.No);
			_program.Ui(() =>
			{
				MainForm.OnNewSessionDocument();
				MainForm.OnNewSessionDocument();
				tabs.SelectedIndex = tabs.TabCount - 2;
				MainForm.OnCloseSessionDocument();
			});
			Assert.Same(_program.Ui(() => tabs.SelectedTab.Visible ? tabs.SelectedTab.Controls[0] : null), MainForm.CurrentDocument);
			while (documents.Count < 2)
				_program.Ui(() => MainForm.OnNewSessionDocument());
			Assert.False(cascade.Enabled);
			// The focus in the last page's chart, as after a click in it: Mono moved it to the tab
			// control while the pages were removed, which then read a page it no longer had.
			_program.Ui(() =>
			{
				tabs.SelectedIndex = tabs.TabCount - 1;
				((Control)typeof(DocumentHolder).GetField("_stripChartViewer", Private).GetValue(tabs.SelectedTab.Controls[0])).Select();
			});

			Click("mitMdiEnvironment_Click");
			Form[] windows = _program.Ui(() => _program.Form.MdiChildren);
			Assert.Equal(documents.Count, windows.Length);
			Assert.False(_program.Ui(() => tabs.Visible));
			Assert.True(cascade.Enabled && Field<MenuItem>("mitOpenDocuments").Enabled);

			Click("mitTileVertical_Click");
			Assert.Single(_program.Ui(() => windows.Select(window => window.Top).Distinct().ToArray()));
			Assert.Equal(windows.Length, _program.Ui(() => windows.Select(window => window.Left).Distinct().Count()));
			Click("mitTileHorizontal_Click");
			Assert.Single(_program.Ui(() => windows.Select(window => window.Left).Distinct().ToArray()));
			Assert.Equal(windows.Length, _program.Ui(() => windows.Select(window => window.Top).Distinct().Count()));
			Click("mitCascade_Click");
			Assert.Equal(windows.Length, _program.Ui(() => windows.Select(window => window.Location).Distinct().Count()));

			Click("mitTabbedDocuments_Click");
			Assert.True(_program.Ui(() => tabs.Visible));
			Assert.Equal(documents.Count, _program.Ui(() => tabs.TabPages.Count));
			Assert.False(cascade.Enabled);
			// Saving renames the document's window too, which has left the MDI client.
			_program.Ui(() => ((DocumentHolder)documents[0]).Save(_program.TempFile(".aa")));

			// The current document follows the window that is active after a close, and after the
			// last there is none: Mono raised no MdiChildActivate then. The left panel used in the
			// window to close and in the last one, then the first chosen again in the Window menu's
			// list (Mono's MdiClient.ActivateChild, as a click in it does): Mono raised no Activated
			// of the first and no Deactivate of the last, and nothing at the close.
			Click("mitMdiEnvironment_Click");
			Form[] open = _program.Ui(() => _program.Form.MdiChildren);
			Control panel = _program.Ui(() => ProgramFixture.Descendants(Field<Control>("controllerHolder")).First(c => c.CanSelect));
			MdiClient client = _program.Ui(() => _program.Form.Controls.OfType<MdiClient>().Single());
			foreach (Form window in open)
			{
				_program.Ui(() =>
				{
					foreach (Form active in new[] { window, open.Last() })
					{
						active.Activate();
						panel.Select();
					}
					typeof(MdiClient).GetMethod("ActivateChild", Private).Invoke(client, new object[] { window });
					panel.Select();
				});
				Assert.Same(window.Controls[0], MainForm.CurrentDocument);
				if (((DocumentHolder)window.Controls[0]).Modified)
					_program.Answer(dialog => dialog.DialogResult = DialogResult.No);
				_program.Ui(() => window.Close());
				Assert.Same(_program.Ui(() => _program.Form.ActiveMdiChild?.Controls[0]), MainForm.CurrentDocument);
			}
			Assert.Null(MainForm.CurrentDocument);
			Click("mitTabbedDocuments_Click");
		}

		[Fact]
		public void AboutShowsTheVersionAndNamesAndCheckForUpgradeRunsUpdateChecker()
		{
			// Mono keeps the registry under the user's real home: the names are put back after.
			string[] names = { RegistryReader.GetString("UserName"), RegistryReader.GetString("CompanyName") };
			RegistryReader.SetRegistryValue("UserName", "Ann");
			RegistryReader.SetRegistryValue("CompanyName", "Acme");
			var shown = new Dictionary<string, string>();
			_program.Answer(dialog =>
			{
				foreach (string label in new[] { "lblVersion", "lblUserName", "lblCompanyName" })
					shown[label] = dialog.Controls[label].Text;
				((Button)dialog.Controls["btnUpgrade"]).PerformClick();
			});
			// Invoke runs the handler under the caller's culture; the program's UI thread has "en".
			CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
			try
			{
				Click("mitAbout_Click");
			}
			finally
			{
				Thread.CurrentThread.CurrentUICulture = culture;
				RegistryReader.SetRegistryValue("UserName", names[0] ?? string.Empty);
				RegistryReader.SetRegistryValue("CompanyName", names[1] ?? string.Empty);
			}
			Assert.Equal(typeof(MainForm).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion, shown["lblVersion"]);
			Assert.Equal("Ann", shown["lblUserName"]);
			Assert.Equal("Acme", shown["lblCompanyName"]);

			// UpdateChecker beside the exe, started with the version, the culture and "i" (asked).
			string expected = string.Join(" ", Path.Combine(_folder, "UpdateChecker.exe"),
				typeof(MainForm).Assembly.GetName().Version, "en", "i");
			Process checker = null;
			for (int i = 0; i < 50 && checker == null; i++, Thread.Sleep(100))
				checker = Children().FirstOrDefault(child => Command(child).EndsWith(expected));
			Assert.NotNull(checker);
			checker.Kill();
		}

		private static IEnumerable<Process> Children()
		{
			string self = Process.GetCurrentProcess().Id.ToString();
			foreach (string pid in Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(name => name.All(char.IsDigit)))
			{
				string[] fields;
				try { fields = File.ReadAllText("/proc/" + pid + "/stat").Split(')').Last().Split(' '); }
				catch (IOException) { continue; }
				if (fields[2] == self)
					yield return Process.GetProcessById(int.Parse(pid));
			}
		}

		private static string Command(Process process)
		{
			return File.ReadAllText(string.Format("/proc/{0}/cmdline", process.Id)).Replace('\0', ' ').Trim();
		}

		[Fact]
		public void HelpHandsTheConfiguredFilesToTheDesktop()
		{
			// The program's config names them relative to the folder it starts in: beside the exe.
			KeyValueConfigurationCollection settings = ConfigurationManager.OpenExeConfiguration(typeof(MainForm).Assembly.Location).AppSettings.Settings;
			foreach (string key in new[] { "HelpIndex", "OpManual" })
				Assert.True(File.Exists(Path.Combine(_folder, settings[key].Value)), key);

			// Mono finds the file but cannot run a document: the program reports its answer.
			Assert.Equal(_folder, Environment.CurrentDirectory);
			List<string> errors = AnswerErrors(2);
			Click("mitContentsAndIndex_Click");
			Click("mitOperationsManual_Click");
			Assert.Equal(new[] { "Error: Access denied", "Error: Access denied" }, errors);
		}

		[Fact]
		public void OnlineRegistrationHandsItsAddressToTheDesktop()
		{
			// Mono has no opener for an address: the Help menu and the About box report its answer.
			List<string> errors = AnswerErrors(2);
			Click("mitOnlineRegistration_Click");
			_program.Ui(() =>
			{
				using (var about = new AboutForm())
					typeof(AboutForm).GetMethod("btnRegister_Click", Private).Invoke(about, new object[] { null, EventArgs.Empty });
			});
			Assert.Equal(new[] { "Error: Cannot find the specified file", "Error: Cannot find the specified file" }, errors);
		}

		[Fact]
		public void LauncherStartsItsOneArgumentAndNothingWithout()
		{
			string marker = Path.Combine(_program.Home, "launched");
			string script = Path.Combine(_program.Home, "launch.sh");
			File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
			Process.Start("chmod", "+x " + script).WaitForExit();

			Assert.Equal(0, Launch(string.Empty));
			Assert.Equal(0, Launch(script));
			for (int i = 0; i < 50 && !File.Exists(marker); i++)
				Thread.Sleep(100);
			Assert.True(File.Exists(marker));
			// A document: Mono cannot hand it to the desktop and the Launcher ends with the error.
			Assert.NotEqual(0, Launch(Path.Combine(_folder, "Help", "index.html")));
		}

		private int Launch(string argument)
		{
			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(_folder, "Launcher.exe") + "\" " + argument)
			{
				UseShellExecute = false,
				RedirectStandardError = true
			};
			using (Process launcher = Process.Start(start))
			{
				launcher.StandardError.ReadToEnd();
				launcher.WaitForExit();
				return launcher.ExitCode;
			}
		}
	}
}
