/*
 * Drives the shared program's main window on its UI thread: checks the menu texts at start, takes
 * the start screen's new-session answer through to a new document, and reruns the private Load
 * handler with registry names changed to count registration reminders. Reminders are counted from
 * the fixture's record of shown dialogs. That record and the document list are shared across the
 * collection, so the checks compare counts before and after.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.StartScreen;
using AlveTra.Configuration;
using Xunit;

namespace AutoAnalysis.Tests
{
	[Collection("Program")]
	public class StartTests
	{
		private readonly ProgramFixture _program;

		public StartTests(ProgramFixture program)
		{
			_program = program;
		}

		/// <summary>
		/// A rise of one here means that one reminder dialog was shown.
		/// </summary>
		private int AskedForRegistration
		{
			get { return _program.Dialogs.Count(d => d.StartsWith("MissingRegInfo")); }
		}

		private void RunLoad()
		{
			// Runs the startup checks again on the existing form instead of opening a new one.
			MethodInfo load = typeof(MainForm).GetMethod("MainForm_Load", BindingFlags.NonPublic | BindingFlags.Instance);
			_program.Ui(() => load.Invoke(_program.Form, new object[] { _program.Form, EventArgs.Empty }));
		}

		[Fact]
		public void MainWindowCarriesItsTextsAndTheStartScreenChoiceAddsADocument()
		{
			string[] menus = _program.Ui(() => _program.Form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray());
			Assert.Equal(new[] { "File", "Edit", "Document", "View", "Window", "Help" }, menus);
			MenuItem newItem = _program.Ui(() => _program.Form.Menu.MenuItems[0].MenuItems[0]);
			Assert.Equal("New session/test file...", newItem.Text);
			Assert.Equal(Shortcut.CtrlN, newItem.Shortcut);
			Assert.Equal("-", _program.Ui(() => _program.Form.Menu.MenuItems[0].MenuItems[2].Text));
			// With no document the File menu offers only what needs none.
			Assert.Equal(new[] { "New session/test file...", "Open", "Import", "Import from device...", "Wizard...", "Exit" }, _program.FileMenuAtStart);
			// The fits that need a document's chart are off, as after its last document closed.
			Assert.DoesNotContain("Time scale auto fit", _program.EditMenuAtStart);
			Assert.DoesNotContain("Automatic balancing", _program.EditMenuAtStart);

			// The start screen offers a new session first; MainForm answers it with a new document.
			_program.Answer(dialog => dialog.DialogResult = DialogResult.OK);
			SessionAction choice = _program.Ui(() =>
			{
				using (var startScreen = new StartScreenForm())
				{
					startScreen.ShowDialog();
					return startScreen.UserChoice;
				}
			});
			Assert.Equal(SessionAction.StartNewSession, choice);
			ArrayList documents = _program.Documents;
			// The list already holds documents from other tests, so only the rise by one is
			// checked.
			int count = documents.Count;
			_program.Ui(() => MainForm.OnNewSessionDocument());
			Assert.Equal(count + 1, documents.Count);
			Assert.Equal(DocumentStatus.Incomplete, MainForm.CurrentDocument.Status);
			Assert.True(_program.Ui(() => _program.Form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Single(m => m.Text == "Automatic balancing").Enabled));
		}

		[Fact]
		public void RegistrationReminderAsksWhileANameIsBlankUntilToldNotTo()
		{
			// At the start both names were blank and the setting allowed it.
			int asked = AskedForRegistration;
			// The dialog record spans the whole collection, so at least one reminder is all that
			// can be required.
			Assert.True(asked >= 1);

			RegistryReader.SetRegistryValue("UserName", "Ann");
			RegistryReader.SetRegistryValue("CompanyName", "Acme");
			RunLoad();
			// With both names set, Load shows no reminder.
			Assert.Equal(asked, AskedForRegistration);

			// A company name of one space, with the saved setting emptied, brings the reminder
			// back.
			RegistryReader.SetRegistryValue("CompanyName", " ");
			MainForm.Settings.CompanyName = string.Empty;
			_program.Answer(dialog =>
			{
				// Ticking the dialog's only check box turns the reminder off, and Settings.Load
				// shows that this is saved.
				dialog.Controls.OfType<CheckBox>().Single().Checked = true;
				dialog.DialogResult = DialogResult.OK;
			});
			RunLoad();
			Assert.Equal(asked + 1, AskedForRegistration);
			Assert.False(MainForm.Settings.ShowMissingRegInfo);
			Assert.False(Settings.Load().ShowMissingRegInfo);

			// The name is still blank, but the reminder is off, so nothing more is asked.
			RunLoad();
			Assert.Equal(asked + 1, AskedForRegistration);
		}
	}
}
