using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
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
			_ui = new Thread(() =>
			{
				var timer = new System.Windows.Forms.Timer { Interval = 100 };
				timer.Tick += delegate { AnswerDialogs(); };
				timer.Start();
				try
				{
					Form = new MainForm();
					Form.Shown += delegate { _shown.Set(); };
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

		public Form Held { get; private set; }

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
