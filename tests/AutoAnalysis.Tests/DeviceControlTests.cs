/*
 * Drives the device control dialog against a LoggerDevice and checks what it shows and what it
 * sends. A callback passed to Answer handles the modal dialog, clicking buttons and filling fields
 * by their private names. Afterwards the device's printed lines are compared with the expected
 * command sequence.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlveTra.AutoAnalysis;
using AlveTra.AutoAnalysis.Document;
using Xunit;

namespace AutoAnalysis.Tests
{
	[Collection("Program")]
	public class DeviceControlTests
	{
		private readonly ProgramFixture _program;

		public DeviceControlTests(ProgramFixture program)
		{
			_program = program;
		}

		/// <summary>
		/// Click and Enter find controls by private field name, so renaming a designer field breaks
		/// these tests.
		/// </summary>
		private static void Click(Form dialog, string button)
		{
			ProgramFixture.Field<Button>(dialog, button).PerformClick();
		}

		private static void Enter(Form dialog, string box, decimal value)
		{
			ProgramFixture.Field<NumericUpDown>(dialog, box).Value = value;
		}

		[Fact]
		public void DeviceControlSendsZeroRateOffsetsAndClockToTheDevice()
		{
			using (var device = new LoggerDevice())
			{
				string rate = null;
				int unlisted = 0;
				bool setEnabled = true;
				DateTime set = DateTime.MinValue, read = DateTime.MinValue;
				_program.Answer(dialog =>
				{
					// The device starts at 20/s, a rate the list (50, 100, 200) does not hold.
					var rates = ProgramFixture.Field<ComboBox>(dialog, "cmbSamplingRates");
					// This read must come first: it leaves the combo at index -1 and the set
					// button disabled, and both are asserted later.
					Click(dialog, "btnSamplingRateRead");
					unlisted = rates.SelectedIndex;
					setEnabled = ProgramFixture.Field<Button>(dialog, "btnSamplingRateSet").Enabled;
					Click(dialog, "btnVoltageSetZero");
					rates.SelectedItem = "100";
					Click(dialog, "btnSamplingRateSet");
					// The selection is cleared first, so only the second read can put 100 back in
					// the box.
					rates.SelectedIndex = -1;
					Click(dialog, "btnSamplingRateRead");
					rate = rates.Text;
					// 45.5 is sent as SET_HC 455, in tenths, and the reset then sends CLEAR_HC.
					Enter(dialog, "nudHumidityOffset", 45.5m);
					Click(dialog, "btnHumiditySet");
					Click(dialog, "btnHumidityReset");
					// 77 F is sent as 25.0 C, in tenths.
					ProgramFixture.Field<RadioButton>(dialog, "_optFahrenheit").Checked = true;
					Enter(dialog, "nudTemperatureOffset", 77m);
					Click(dialog, "btnTemperatureSet");
					ProgramFixture.Field<RadioButton>(dialog, "_optCelcius").Checked = true;
					// In Celsius, 21.5 is sent unchanged as 215 tenths.
					Enter(dialog, "nudTemperatureOffset", 21.5m);
					Click(dialog, "btnTemperatureSet");
					Click(dialog, "btnTemperatureReset");
					var clock = ProgramFixture.Field<Label>(dialog, "lblDeviceTime");
					Click(dialog, "btnSetDeviceTime");
					set = DateTime.Parse(clock.Text);
					Click(dialog, "btnReadDeviceTime");
					read = DateTime.Parse(clock.Text);
					dialog.DialogResult = DialogResult.OK;
				});
				_program.Ui(() => MainForm.OnDeviceControl());

				// The first printed line is skipped. Each other line is cut at its first comma or
				// " ->", which keeps the command and its argument.
				var sent = device.Lines.Skip(1).Select(line => line.Split(new[] { ",", " ->" }, StringSplitOptions.None)[0]);
				Assert.Equal(new[] { "GET_SR", "SET_VC", "SET_SR 100", "GET_SR", "SET_HC 455", "CLEAR_HC", "SET_TC 250", "SET_TC 215",
					"CLEAR_TC", "SET_TIME " + set.ToString("yyyy-MM-dd HH:mm:ss"), "GET_TIME" }, sent);
				Assert.Equal(-1, unlisted);
				Assert.False(setEnabled);
				Assert.Equal("100", rate);
				Assert.True(device.Printed("GET_TIME -> " + read.ToString("yyyy-MM-dd HH:mm:ss")));
				// The clock read back must be no more than five seconds after the time that was
				// set.
				Assert.InRange(read, set, set.AddSeconds(5));
			}
		}

		[Fact]
		public void ACommandTheDeviceRefusesShowsTheDialogsError()
		{
			// Started with these arguments, the device answers ERROR. The zero handler is invoked
			// by reflection on the open dialog, and the message box text is read from its private
			// field.
			using (var device = new LoggerDevice("-r 3f"))
			{
				string message = null;
				_program.Answer(box =>
				{
					message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
					box.DialogResult = DialogResult.OK;
				});
				MethodInfo setZero = typeof(DeviceControlForm).GetMethod("btnVoltageSetZero_Click", BindingFlags.NonPublic | BindingFlags.Instance);
				_program.Ui(() => setZero.Invoke(MainForm.DeviceControlDialog, new object[] { null, EventArgs.Empty }));

				Assert.Equal("Operation failed", message);
				Assert.True(device.Printed("0x3F refused -> ERROR"));
			}
		}
	}
}
