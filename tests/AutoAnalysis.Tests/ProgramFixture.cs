using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Document;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoAnalysis.Tests
{
	/// <summary>
	/// The program as Main starts it: MainForm run on a UI thread of its own, with its settings,
	/// registry and logs in a temporary home. Modal dialogs that a step opens are handed to the
	/// answer the test queued, or cancelled, and their texts kept.
	/// </summary>
	public sealed class ProgramFixture : IDisposable
	{
		public readonly string Home = Path.Combine(Path.GetTempPath(), "aa-" + Path.GetRandomFileName());
		public readonly List<string> Dialogs = new List<string>();
		private readonly Queue<Action<Form>> _answers = new Queue<Action<Form>>();
		private readonly ManualResetEvent _shown = new ManualResetEvent(false);
		private readonly Thread _ui;
		private Exception _failure;

		public MainForm Form { get; private set; }

		/// <summary>
		/// The File menu's enabled items when the main window first shows, with no document.
		/// </summary>
		public string[] FileMenuAtStart { get; private set; }

		/// <summary>
		/// The Edit menu's enabled items when the main window first shows, with no document.
		/// </summary>
		public string[] EditMenuAtStart { get; private set; }

		public ProgramFixture()
		{
			Directory.CreateDirectory(Path.Combine(Home, "Autoanalysis"));
			Environment.SetEnvironmentVariable("HOME", Home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
			// No start screen on activation; the registration reminder is left to its rule.
			File.WriteAllText(Path.Combine(Home, "Autoanalysis", "Settings.xml"),
				"<Settings ShowStartScreen=\"false\" ShowMissingRegInfo=\"true\" UserName=\"\" CompanyName=\"\" />");
			File.WriteAllText(Path.Combine(Home, "Autoanalysis", "RegionalSettings.xml"),
				"<RegionalSettings SelectedLanguage=\"en\" TermeratureScale=\"Fahrenheit\"><SupportedLanguages /></RegionalSettings>");
			// Mono keeps its registry under the home the process started with: the names start blank.
			RegistryReader.SetRegistryValue("UserName", string.Empty);
			RegistryReader.SetRegistryValue("CompanyName", string.Empty);
			_ui = new Thread(() =>
			{
				var timer = new System.Windows.Forms.Timer { Interval = 100 };
				timer.Tick += delegate { AnswerDialogs(); };
				timer.Start();
				try
				{
					Form = new MainForm();
					Form.Shown += delegate
					{
						FileMenuAtStart = Form.Menu.MenuItems[0].MenuItems.Cast<MenuItem>().Where(m => m.Enabled && m.Text != "-").Select(m => m.Text).ToArray();
						EditMenuAtStart = Form.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Where(m => m.Enabled && m.Text != "-").Select(m => m.Text).ToArray();
						_shown.Set();
					};
					Application.Run(Form);
				}
				catch (Exception e)
				{
					_failure = e;
					_shown.Set();
				}
			});
			_ui.SetApartmentState(ApartmentState.STA);
			_ui.IsBackground = true;
			_ui.Start();
			Assert.True(_shown.WaitOne(60000), "the main window did not show");
			Assert.Null(_failure);
		}

		/// <summary>
		/// Queues what to do with the next modal dialog (set its fields, then its DialogResult).
		/// </summary>
		public void Answer(Action<Form> answer)
		{
			lock (_answers)
				_answers.Enqueue(answer);
		}

		/// <summary>
		/// Leaves the next modal dialog open for the test to drive; it is kept in Held.
		/// </summary>
		public void Hold()
		{
			Held = null;
			Answer(dialog => Held = dialog);
		}

		/// <summary>
		/// The dialog left open by Hold, until the test lets it go (null).
		/// </summary>
		public Form Held { get; set; }

		public ArrayList Documents
		{
			get { return (ArrayList)typeof(MainForm).GetField("_documentList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		}

		public string TempFile(string extension)
		{
			return Path.Combine(Home, Path.GetRandomFileName() + extension);
		}

		/// <summary>
		/// A private field of a form or control of the program, as the user reaches its control.
		/// </summary>
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		public static IEnumerable<Control> Descendants(Control control)
		{
			return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
		}

		/// <summary>
		/// Answers the next file dialog as a user does: the filter, the file name, Open/Save.
		/// </summary>
		public void AnswerFileDialog(string fileName, int filterIndex = 1)
		{
			Answer(dialog =>
			{
				Control[] controls = Descendants(dialog).ToArray();
				controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = filterIndex - 1;
				controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
				controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			});
		}

		/// <summary>
		/// An XML export as the program's own data adapter lays it out: a test of the given type
		/// with a voltage reading every 100 ms and steady temperature and humidity.
		/// </summary>
		public string MakeXmlExport(DocumentType type, int count, Func<int, int> voltage)
		{
			var dataSet = new DataSet();
			MainForm.Logger.FillSchema(dataSet, SchemaType.Source);
			MainForm.Logger.AddTest(dataSet);
			DataRow test = dataSet.Tables["TestHeader"].Rows[0];
			test[1] = (short)DocumentStatus.Edited;
			test[5] = (short)type;
			DataTable meter = dataSet.Tables["Meter"];
			for (int i = 0; i < count; i++)
			{
				meter.Rows.Add(test[0], (short)1, i * 100, voltage(i));
				meter.Rows.Add(test[0], (short)2, i * 100, 700 + i % 7);
				meter.Rows.Add(test[0], (short)3, i * 100, 450 - i % 5);
			}
			string fileName = TempFile(".xml");
			dataSet.WriteXml(fileName, XmlWriteMode.IgnoreSchema);
			return fileName;
		}

		/// <summary>
		/// File > Import with the XML filter; the imported document becomes the current one.
		/// </summary>
		public DocumentHolder ImportXml(string fileName)
		{
			int count = Documents.Count;
			AnswerFileDialog(fileName, 2);
			Ui(() => MainForm.OnImportSessionDocument());
			Assert.True(count + 1 == Documents.Count, string.Join("\n", Dialogs));
			return MainForm.CurrentDocument;
		}

		public void Ui(Action action)
		{
			Ui<object>(() => { action(); return null; });
		}

		public T Ui<T>(Func<T> func)
		{
			IAsyncResult call = Form.BeginInvoke(func);
			Assert.True(call.AsyncWaitHandle.WaitOne(60000), "the program's UI thread does not answer");
			return (T)Form.EndInvoke(call);
		}

		private void AnswerDialogs()
		{
			foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && f != Held).ToArray())
			{
				// A message box draws its text: it is kept in a field of Mono's form.
				var message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				Dialogs.Add(dialog.GetType().Name + ": " + dialog.Text + " " + (message != null ? message.GetValue(dialog) + " " : "") +
					string.Join(" ", dialog.Controls.Cast<Control>().Select(c => c.Text)));
				Action<Form> answer = null;
				lock (_answers)
					if (_answers.Count > 0)
						answer = _answers.Dequeue();
				if (answer != null)
					answer(dialog);
				else
					dialog.DialogResult = DialogResult.Cancel;
			}
		}

		public void Dispose()
		{
			try { Form.BeginInvoke(new Action(Application.ExitThread)); } catch { }
			try { Directory.Delete(Home, true); } catch { }
		}
	}

	[CollectionDefinition("Program")]
	public class ProgramCollection : ICollectionFixture<ProgramFixture>
	{
	}
}
