using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using RaldeNia;
using RaldeNia.Windows.Forms;
using AlveTra.Configuration;
using AlveTra.Data;
using AlveTra.AutoAnalysis.Properties;
using AlveTra.AutoAnalysis.Document;
using AlveTra.AutoAnalysis.Analysis;
using AlveTra.AutoAnalysis.Import;
using AlveTra.AutoAnalysis.Controller;
using AlveTra.AutoAnalysis.Labels;
using System.Reflection;
using AlveTra.Polyglot;
using System.Configuration;
using System.Diagnostics;
using System.Xml;
using AlveTra.AutoAnalysis.SessionWizard;
using AlveTra.AutoAnalysis.StartScreen;
namespace AlveTra.AutoAnalysis
{
	public class MainForm : Form
	{
		// Keys
		const string appSettingsBaseKey = "//configuration/appSettings";
		const string showStartScreenKey = "ShowStartScreen";
		const string helpFileNameKey = "HelpFileName";
		const string voltageGenIntialVoltageKey = "VoltageGenIntialVoltage";
		const string voltageMarginPercentageKey = "VoltageMarginPercentage";

		// Updates
		System.Threading.Timer _updateTimer;
		bool _upgradeWithDelay;
		void RunUpdateWithDelay(bool withDelay)
		{
			if (withDelay)
			{
				// We delay the upgrade so as not to slow app startup
				_upgradeWithDelay = false;
				_updateTimer = new System.Threading.Timer(data =>
				{
					_updateTimer.Dispose();
					RunUpdate();
				});
				_updateTimer.Change(10000, 0);
			}
			else
			{
				// Run upgrade NOW
				_upgradeWithDelay = true;
				RunUpdate();
			}
		}

		void RunUpdate()
		{
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Checking for updates...");

			var assembly = Assembly.GetExecutingAssembly();
			var location = System.IO.Path.GetDirectoryName(assembly.Location);
			var file = System.IO.Path.Combine(location, "UpdateChecker.exe");

			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Attempmting to load {0}", file);

			if (!System.IO.File.Exists(file))
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "{0} is not found", file);
				return;
			}

			var c = _upgradeWithDelay ? "i" : "x";
			if (System.Threading.Thread.CurrentThread.CurrentUICulture.Parent.ToString() == string.Empty)
				Process.Start(file, string.Format("{0} {1} {2}", assembly.GetName().Version, System.Threading.Thread.CurrentThread.CurrentUICulture, c));
			else
				Process.Start(file, string.Format("{0} {1} {2}", assembly.GetName().Version, System.Threading.Thread.CurrentThread.CurrentUICulture.Parent, c));
		}

		#region Windows Forms Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mainMenu = new System.Windows.Forms.MainMenu(components);
			this.mitFile = new System.Windows.Forms.MenuItem();
			this.mitNew = new System.Windows.Forms.MenuItem();
			this.mitOpen = new System.Windows.Forms.MenuItem();
			this.mitSeparator0 = new System.Windows.Forms.MenuItem();
			this.mitImport = new System.Windows.Forms.MenuItem();
			this.mitImportFromDevice = new System.Windows.Forms.MenuItem();
			this.mitSeparator1 = new System.Windows.Forms.MenuItem();
			this.mitSessionWizard = new System.Windows.Forms.MenuItem();
			this.mitSeparator5 = new System.Windows.Forms.MenuItem();
			this.mitExport = new System.Windows.Forms.MenuItem();
			this.mitExportReport = new System.Windows.Forms.MenuItem();
			this.mitSeparator8 = new System.Windows.Forms.MenuItem();
			this.mitSave = new System.Windows.Forms.MenuItem();
			this.mitSaveAs = new System.Windows.Forms.MenuItem();
			this.mitSaveAll = new System.Windows.Forms.MenuItem();
			this.mitSeparator2 = new System.Windows.Forms.MenuItem();
			this.mitPrintOptions = new System.Windows.Forms.MenuItem();
			this.mitPrint = new System.Windows.Forms.MenuItem();
			this.mitSeparator9 = new System.Windows.Forms.MenuItem();
			this.mitClose = new System.Windows.Forms.MenuItem();
			this.mitSeparator3 = new System.Windows.Forms.MenuItem();
			this.mitExit = new System.Windows.Forms.MenuItem();
			this.mitEdit = new System.Windows.Forms.MenuItem();
			this.mitDeviceControl = new System.Windows.Forms.MenuItem();
			this.mitCurrentMeasures = new System.Windows.Forms.MenuItem();
			this.mitChartControl = new System.Windows.Forms.MenuItem();
			this.mitSeparator12 = new System.Windows.Forms.MenuItem();
			this.mitTrimming = new System.Windows.Forms.MenuItem();
			this.mitChargeAnalysis = new System.Windows.Forms.MenuItem();
			this.mitDecayAnalysis = new System.Windows.Forms.MenuItem();
			this.mitAdjustPeaks = new System.Windows.Forms.MenuItem();
			this.mitSeparator15 = new System.Windows.Forms.MenuItem();
			this.mitStartData = new System.Windows.Forms.MenuItem();
			this.mitRecordData = new System.Windows.Forms.MenuItem();
			this.mitPauseData = new System.Windows.Forms.MenuItem();
			this.mitStopData = new System.Windows.Forms.MenuItem();
			this.mitSeparator16 = new System.Windows.Forms.MenuItem();
			this.mitVoltageAutoBalance = new System.Windows.Forms.MenuItem();
			this.mitTimeScaleAutoFit = new System.Windows.Forms.MenuItem();
			this.mitDocument = new System.Windows.Forms.MenuItem();
			this.mitScaleFactors = new System.Windows.Forms.MenuItem();
			this.mitSeparator14 = new System.Windows.Forms.MenuItem();
			this.mitStripChartView = new System.Windows.Forms.MenuItem();
			this.mitReportView = new System.Windows.Forms.MenuItem();
			this.mitSeparator7 = new System.Windows.Forms.MenuItem();
			this.mitVoltageCustomLabels = new System.Windows.Forms.MenuItem();
			this.mitTemperatureCustomLabels = new System.Windows.Forms.MenuItem();
			this.mitHumidityCustomLabels = new System.Windows.Forms.MenuItem();
			this.mitSeparator11 = new System.Windows.Forms.MenuItem();
			this.mitVoltageAnalysisLabels = new System.Windows.Forms.MenuItem();
			this.mitSeparator6 = new System.Windows.Forms.MenuItem();
			this.mitAppearanceOptions = new System.Windows.Forms.MenuItem();
			this.mitSeparator13 = new System.Windows.Forms.MenuItem();
			this.mitRemarks = new System.Windows.Forms.MenuItem();
			this.mitView = new System.Windows.Forms.MenuItem();
			this.mitShowToolbar = new System.Windows.Forms.MenuItem();
			this.mitShowLeftPanel = new System.Windows.Forms.MenuItem();
			this.mitShowTestInformation = new System.Windows.Forms.MenuItem();
			this.mitSeperator3 = new System.Windows.Forms.MenuItem();
			this.mitShowStartScreenAtStartup = new System.Windows.Forms.MenuItem();
			this.mitLanguages = new System.Windows.Forms.MenuItem();
			this._mnuTempScale = new System.Windows.Forms.MenuItem();
			this._mnuFahrenheit = new System.Windows.Forms.MenuItem();
			this._mnuCelsius = new System.Windows.Forms.MenuItem();
			this.mitWindow = new System.Windows.Forms.MenuItem();
			this.mitTabbedDocuments = new System.Windows.Forms.MenuItem();
			this.mitMdiEnvironment = new System.Windows.Forms.MenuItem();
			this.mitSeparator4 = new System.Windows.Forms.MenuItem();
			this.mitArrangeIcons = new System.Windows.Forms.MenuItem();
			this.mitCascade = new System.Windows.Forms.MenuItem();
			this.mitTileHorizontal = new System.Windows.Forms.MenuItem();
			this.mitTileVertical = new System.Windows.Forms.MenuItem();
			this.mitSeparator10 = new System.Windows.Forms.MenuItem();
			this.mitOpenDocuments = new System.Windows.Forms.MenuItem();
			this.mitHelp = new System.Windows.Forms.MenuItem();
			this.mitContentsAndIndex = new System.Windows.Forms.MenuItem();
			this.mitOperationsManual = new System.Windows.Forms.MenuItem();
			this.mitSeparator18 = new System.Windows.Forms.MenuItem();
			this.mitOnlineRegistration = new System.Windows.Forms.MenuItem();
			this.mitSeparator19 = new System.Windows.Forms.MenuItem();
			this.mitAbout = new System.Windows.Forms.MenuItem();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.tbbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.tbbNew = new System.Windows.Forms.ToolBarButton();
			this.tbbOpen = new System.Windows.Forms.ToolBarButton();
			this.tbbSave = new System.Windows.Forms.ToolBarButton();
			this.tbbClose = new System.Windows.Forms.ToolBarButton();
			this.tbbSepatator1 = new System.Windows.Forms.ToolBarButton();
			this.tbbHorizontalGrid = new System.Windows.Forms.ToolBarButton();
			this.ctmGridLines = new System.Windows.Forms.ContextMenu();
			this.mitVoltageGridLines = new System.Windows.Forms.MenuItem();
			this.mitTemperatureGridLines = new System.Windows.Forms.MenuItem();
			this.mitHumidityGridLines = new System.Windows.Forms.MenuItem();
			this.tbbVerticalGrid = new System.Windows.Forms.ToolBarButton();
			this.tbbSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.tbbReportView = new System.Windows.Forms.ToolBarButton();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.pnlFooter = new System.Windows.Forms.Panel();
			this.bottomSplitter = new System.Windows.Forms.Splitter();
			this.pnlController = new System.Windows.Forms.Panel();
			this.statusSplitter = new System.Windows.Forms.Splitter();
			this._currentMeasuresHolder = new System.Windows.Forms.GroupBox();
			this.controllerSplitter = new System.Windows.Forms.Splitter();
			this.pnlRightMargin = new System.Windows.Forms.Panel();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.importFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.exportFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.cmiShowVoltageGridLines = new System.Windows.Forms.MenuItem();
			this.cmiShowVerticalGridLines = new System.Windows.Forms.MenuItem();
			this.cmiSepataror0 = new System.Windows.Forms.MenuItem();
			this.cmiIncreaseVoltageRange = new System.Windows.Forms.MenuItem();
			this.cmiDecreaseVoltageRange = new System.Windows.Forms.MenuItem();
			this.cmiMoveVoltageTraceDown = new System.Windows.Forms.MenuItem();
			this.cmiMoveVoltageTraceUp = new System.Windows.Forms.MenuItem();
			this.cmiSeparator1 = new System.Windows.Forms.MenuItem();
			this.cmiVoltageAutoBalance = new System.Windows.Forms.MenuItem();
			this.cmiVoltageAutoMinMax = new System.Windows.Forms.MenuItem();
			this.cmiSeparator2 = new System.Windows.Forms.MenuItem();
			this.cmiIncreaseTimeScale = new System.Windows.Forms.MenuItem();
			this.cmiDecreaseTimeScale = new System.Windows.Forms.MenuItem();
			this.cmiSeparator3 = new System.Windows.Forms.MenuItem();
			this.cmiTimeScaleAutoFit = new System.Windows.Forms.MenuItem();
			this.controllerHolder = new ControllerHolder();
			this.statusControl = new AlveTra.AutoAnalysis.Status.StatusControl();
			this.testHeader = new AlveTra.AutoAnalysis.Header.TestHeader();
			this.pnlFooter.SuspendLayout();
			this.pnlController.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																					 this.mitFile,
																					 this.mitEdit,
																					 this.mitDocument,
																					 this.mitView,
																					 this.mitWindow,
																					 this.mitHelp});
			// 
			// mitFile
			// 
			this.mitFile.Index = 0;
			this.mitFile.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																					 this.mitNew,
																					 this.mitOpen,
																					 this.mitSeparator0,
																					 this.mitImport,
																					 this.mitImportFromDevice,
																					 this.mitSeparator1,
																					 this.mitSessionWizard,
																					 this.mitSeparator5,
																					 this.mitExport,
																					 this.mitExportReport,
																					 this.mitSeparator8,
																					 this.mitSave,
																					 this.mitSaveAs,
																					 this.mitSaveAll,
																					 this.mitSeparator2,
																					 this.mitPrintOptions,
																					 this.mitPrint,
																					 this.mitSeparator9,
																					 this.mitClose,
																					 this.mitSeparator3,
																					 this.mitExit});
			resources.ApplyResources(this.mitFile, "mitFile");
			// 
			// mitNew
			// 
			this.mitNew.Index = 0;
			resources.ApplyResources(this.mitNew, "mitNew");
			this.mitNew.Click += new System.EventHandler(this.mitNew_Click);
			// 
			// mitOpen
			// 
			this.mitOpen.Index = 1;
			resources.ApplyResources(this.mitOpen, "mitOpen");
			this.mitOpen.Click += new System.EventHandler(this.mitOpen_Click);
			// 
			// mitSeparator0
			// 
			this.mitSeparator0.Index = 2;
			resources.ApplyResources(this.mitSeparator0, "mitSeparator0");
			// 
			// mitImport
			// 
			this.mitImport.Index = 3;
			resources.ApplyResources(this.mitImport, "mitImport");
			this.mitImport.Click += new System.EventHandler(this.mitImport_Click);
			// 
			// mitImportFromDevice
			// 
			this.mitImportFromDevice.Index = 4;
			resources.ApplyResources(this.mitImportFromDevice, "mitImportFromDevice");
			this.mitImportFromDevice.Click += new System.EventHandler(this.mitImportFromDevice_Click);
			// 
			// mitSeparator1
			// 
			this.mitSeparator1.Index = 5;
			resources.ApplyResources(this.mitSeparator1, "mitSeparator1");
			// 
			// mitSessionWizard
			// 
			this.mitSessionWizard.Index = 6;
			resources.ApplyResources(this.mitSessionWizard, "mitSessionWizard");
			this.mitSessionWizard.Click += new System.EventHandler(this.mitSessionWizard_Click);
			// 
			// mitSeparator5
			// 
			this.mitSeparator5.Index = 7;
			resources.ApplyResources(this.mitSeparator5, "mitSeparator5");
			// 
			// mitExport
			// 
			resources.ApplyResources(this.mitExport, "mitExport");
			this.mitExport.Index = 8;
			this.mitExport.Click += new System.EventHandler(this.mitExport_Click);
			// 
			// mitExportReport
			// 
			resources.ApplyResources(this.mitExportReport, "mitExportReport");
			this.mitExportReport.Index = 9;
			this.mitExportReport.Click += new System.EventHandler(this.mitExportReport_Click);
			// 
			// mitSeparator8
			// 
			this.mitSeparator8.Index = 10;
			resources.ApplyResources(this.mitSeparator8, "mitSeparator8");
			// 
			// mitSave
			// 
			resources.ApplyResources(this.mitSave, "mitSave");
			this.mitSave.Index = 11;
			this.mitSave.Click += new System.EventHandler(this.mitSave_Click);
			// 
			// mitSaveAs
			// 
			resources.ApplyResources(this.mitSaveAs, "mitSaveAs");
			this.mitSaveAs.Index = 12;
			this.mitSaveAs.Click += new System.EventHandler(this.mitSaveAs_Click);
			// 
			// mitSaveAll
			// 
			resources.ApplyResources(this.mitSaveAll, "mitSaveAll");
			this.mitSaveAll.Index = 13;
			this.mitSaveAll.Click += new System.EventHandler(this.mitSaveAll_Click);
			// 
			// mitSeparator2
			// 
			this.mitSeparator2.Index = 14;
			resources.ApplyResources(this.mitSeparator2, "mitSeparator2");
			// 
			// mitPrintOptions
			// 
			resources.ApplyResources(this.mitPrintOptions, "mitPrintOptions");
			this.mitPrintOptions.Index = 15;
			this.mitPrintOptions.Click += new System.EventHandler(this.mitPrintOptions_Click);
			// 
			// mitPrint
			// 
			resources.ApplyResources(this.mitPrint, "mitPrint");
			this.mitPrint.Index = 16;
			this.mitPrint.Click += new System.EventHandler(this.mitPrint_Click);
			// 
			// mitSeparator9
			// 
			this.mitSeparator9.Index = 17;
			resources.ApplyResources(this.mitSeparator9, "mitSeparator9");
			// 
			// mitClose
			// 
			resources.ApplyResources(this.mitClose, "mitClose");
			this.mitClose.Index = 18;
			this.mitClose.Click += new System.EventHandler(this.mitClose_Click);
			// 
			// mitSeparator3
			// 
			this.mitSeparator3.Index = 19;
			resources.ApplyResources(this.mitSeparator3, "mitSeparator3");
			// 
			// mitExit
			// 
			this.mitExit.Index = 20;
			resources.ApplyResources(this.mitExit, "mitExit");
			this.mitExit.Click += new System.EventHandler(this.mitExit_Click);
			// 
			// mitEdit
			// 
			this.mitEdit.Index = 1;
			this.mitEdit.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																					 this.mitDeviceControl,
																					 this.mitCurrentMeasures,
																					 this.mitChartControl,
																					 this.mitSeparator12,
																					 this.mitTrimming,
																					 this.mitChargeAnalysis,
																					 this.mitDecayAnalysis,
																					 this.mitAdjustPeaks,
																					 this.mitSeparator15,
																					 this.mitStartData,
																					 this.mitRecordData,
																					 this.mitPauseData,
																					 this.mitStopData,
																					 this.mitSeparator16,
																					 this.mitVoltageAutoBalance,
																					 this.mitTimeScaleAutoFit});
			resources.ApplyResources(this.mitEdit, "mitEdit");
			// 
			// mitDeviceControl
			// 
			this.mitDeviceControl.Index = 0;
			resources.ApplyResources(this.mitDeviceControl, "mitDeviceControl");
			this.mitDeviceControl.Click += new System.EventHandler(this.mitDeviceControl_Click);
			// 
			// mitCurrentMeasures
			// 
			this.mitCurrentMeasures.Index = 1;
			resources.ApplyResources(this.mitCurrentMeasures, "mitCurrentMeasures");
			this.mitCurrentMeasures.Click += new System.EventHandler(this.mitCurrentMeasures_Click);
			// 
			// mitChartControl
			// 
			this.mitChartControl.Index = 2;
			resources.ApplyResources(this.mitChartControl, "mitChartControl");
			this.mitChartControl.Click += new System.EventHandler(this.mitChartControl_Click);
			// 
			// mitSeparator12
			// 
			this.mitSeparator12.Index = 3;
			resources.ApplyResources(this.mitSeparator12, "mitSeparator12");
			// 
			// mitTrimming
			// 
			this.mitTrimming.Index = 4;
			resources.ApplyResources(this.mitTrimming, "mitTrimming");
			this.mitTrimming.Click += new System.EventHandler(this.mitTrimming_Click);
			// 
			// mitChargeAnalysis
			// 
			this.mitChargeAnalysis.Index = 5;
			resources.ApplyResources(this.mitChargeAnalysis, "mitChargeAnalysis");
			this.mitChargeAnalysis.Click += new System.EventHandler(this.mitChargeAnalysis_Click);
			// 
			// mitDecayAnalysis
			// 
			this.mitDecayAnalysis.Index = 6;
			resources.ApplyResources(this.mitDecayAnalysis, "mitDecayAnalysis");
			this.mitDecayAnalysis.Click += new System.EventHandler(this.mitDecayAnalysis_Click);
			// 
			// mitAdjustPeaks
			// 
			this.mitAdjustPeaks.Index = 7;
			resources.ApplyResources(this.mitAdjustPeaks, "mitAdjustPeaks");
			this.mitAdjustPeaks.Click += new System.EventHandler(this.mitAdjustPeaks_Click);
			// 
			// mitSeparator15
			// 
			this.mitSeparator15.Index = 8;
			resources.ApplyResources(this.mitSeparator15, "mitSeparator15");
			// 
			// mitStartData
			// 
			resources.ApplyResources(this.mitStartData, "mitStartData");
			this.mitStartData.Index = 9;
			this.mitStartData.Click += new System.EventHandler(this.mitStartData_Click);
			// 
			// mitRecordData
			// 
			resources.ApplyResources(this.mitRecordData, "mitRecordData");
			this.mitRecordData.Index = 10;
			this.mitRecordData.Click += new System.EventHandler(this.mitRecordData_Click);
			// 
			// mitPauseData
			// 
			resources.ApplyResources(this.mitPauseData, "mitPauseData");
			this.mitPauseData.Index = 11;
			this.mitPauseData.Click += new System.EventHandler(this.mitPauseData_Click);
			// 
			// mitStopData
			// 
			resources.ApplyResources(this.mitStopData, "mitStopData");
			this.mitStopData.Index = 12;
			this.mitStopData.Click += new System.EventHandler(this.mitStopData_Click);
			// 
			// mitSeparator16
			// 
			this.mitSeparator16.Index = 13;
			resources.ApplyResources(this.mitSeparator16, "mitSeparator16");
			// 
			// mitVoltageAutoBalance
			// 
			this.mitVoltageAutoBalance.Index = 14;
			resources.ApplyResources(this.mitVoltageAutoBalance, "mitVoltageAutoBalance");
			this.mitVoltageAutoBalance.Click += new System.EventHandler(this.mitVoltageAutoBalance_Click);
			// 
			// mitTimeScaleAutoFit
			// 
			resources.ApplyResources(this.mitTimeScaleAutoFit, "mitTimeScaleAutoFit");
			this.mitTimeScaleAutoFit.Index = 15;
			this.mitTimeScaleAutoFit.Click += new System.EventHandler(this.mitTimeScaleAutoFit_Click);
			// 
			// mitDocument
			// 
			this.mitDocument.Index = 2;
			this.mitDocument.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																					 this.mitScaleFactors,
																					 this.mitSeparator14,
																					 this.mitStripChartView,
																					 this.mitReportView,
																					 this.mitSeparator7,
																					 this.mitVoltageCustomLabels,
																					 this.mitTemperatureCustomLabels,
																					 this.mitHumidityCustomLabels,
																					 this.mitSeparator11,
																					 this.mitVoltageAnalysisLabels,
																					 this.mitSeparator6,
																					 this.mitAppearanceOptions,
																					 this.mitSeparator13,
																					 this.mitRemarks});
			resources.ApplyResources(this.mitDocument, "mitDocument");
			// 
			// mitScaleFactors
			// 
			resources.ApplyResources(this.mitScaleFactors, "mitScaleFactors");
			this.mitScaleFactors.Index = 0;
			this.mitScaleFactors.Click += new System.EventHandler(this.mitScaleFactors_Click);
			// 
			// mitSeparator14
			// 
			this.mitSeparator14.Index = 1;
			resources.ApplyResources(this.mitSeparator14, "mitSeparator14");
			// 
			// mitStripChartView
			// 
			resources.ApplyResources(this.mitStripChartView, "mitStripChartView");
			this.mitStripChartView.Index = 2;
			this.mitStripChartView.Click += new System.EventHandler(this.mitStripChartView_Click);
			// 
			// mitReportView
			// 
			resources.ApplyResources(this.mitReportView, "mitReportView");
			this.mitReportView.Index = 3;
			this.mitReportView.Click += new System.EventHandler(this.mitReportView_Click);
			// 
			// mitSeparator7
			// 
			this.mitSeparator7.Index = 4;
			resources.ApplyResources(this.mitSeparator7, "mitSeparator7");
			// 
			// mitVoltageCustomLabels
			// 
			resources.ApplyResources(this.mitVoltageCustomLabels, "mitVoltageCustomLabels");
			this.mitVoltageCustomLabels.Index = 5;
			this.mitVoltageCustomLabels.Click += new System.EventHandler(this.mitVoltageCustomLabels_Click);
			// 
			// mitTemperatureCustomLabels
			// 
			resources.ApplyResources(this.mitTemperatureCustomLabels, "mitTemperatureCustomLabels");
			this.mitTemperatureCustomLabels.Index = 6;
			this.mitTemperatureCustomLabels.Click += new System.EventHandler(this.mitTemperatureCustomLabels_Click);
			// 
			// mitHumidityCustomLabels
			// 
			resources.ApplyResources(this.mitHumidityCustomLabels, "mitHumidityCustomLabels");
			this.mitHumidityCustomLabels.Index = 7;
			this.mitHumidityCustomLabels.Click += new System.EventHandler(this.mitHumidityCustomLabels_Click);
			// 
			// mitSeparator11
			// 
			this.mitSeparator11.Index = 8;
			resources.ApplyResources(this.mitSeparator11, "mitSeparator11");
			// 
			// mitVoltageAnalysisLabels
			// 
			resources.ApplyResources(this.mitVoltageAnalysisLabels, "mitVoltageAnalysisLabels");
			this.mitVoltageAnalysisLabels.Index = 9;
			this.mitVoltageAnalysisLabels.Click += new System.EventHandler(this.mitVoltageAnalysisLabels_Click);
			// 
			// mitSeparator6
			// 
			this.mitSeparator6.Index = 10;
			resources.ApplyResources(this.mitSeparator6, "mitSeparator6");
			// 
			// mitAppearanceOptions
			// 
			resources.ApplyResources(this.mitAppearanceOptions, "mitAppearanceOptions");
			this.mitAppearanceOptions.Index = 11;
			this.mitAppearanceOptions.Click += new System.EventHandler(this.mitAppearanceOptions_Click);
			// 
			// mitSeparator13
			// 
			this.mitSeparator13.Index = 12;
			resources.ApplyResources(this.mitSeparator13, "mitSeparator13");
			// 
			// mitRemarks
			// 
			resources.ApplyResources(this.mitRemarks, "mitRemarks");
			this.mitRemarks.Index = 13;
			this.mitRemarks.Click += new System.EventHandler(this.mitRemarks_Click);
			// 
			// mitView
			// 
			this.mitView.Index = 3;
			this.mitView.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																					 this.mitShowToolbar,
																					 this.mitShowLeftPanel,
																					 this.mitShowTestInformation,
																					 this.mitSeperator3,
																					 this.mitShowStartScreenAtStartup,
																					 this.mitLanguages,
																					 this._mnuTempScale});
			resources.ApplyResources(this.mitView, "mitView");
			// 
			// mitShowToolbar
			// 
			this.mitShowToolbar.Checked = true;
			this.mitShowToolbar.Index = 0;
			resources.ApplyResources(this.mitShowToolbar, "mitShowToolbar");
			this.mitShowToolbar.Click += new System.EventHandler(this.mitShowToolbar_Click);
			// 
			// mitShowLeftPanel
			// 
			this.mitShowLeftPanel.Checked = true;
			this.mitShowLeftPanel.Index = 1;
			resources.ApplyResources(this.mitShowLeftPanel, "mitShowLeftPanel");
			this.mitShowLeftPanel.Click += new System.EventHandler(this.mitShowLeftPanel_Click);
			// 
			// mitShowTestInformation
			// 
			this.mitShowTestInformation.Checked = true;
			this.mitShowTestInformation.Index = 2;
			resources.ApplyResources(this.mitShowTestInformation, "mitShowTestInformation");
			this.mitShowTestInformation.Click += new System.EventHandler(this.mitShowTestInformation_Click);
			// 
			// mitSeperator3
			// 
			this.mitSeperator3.Index = 3;
			resources.ApplyResources(this.mitSeperator3, "mitSeperator3");
			// 
			// mitShowStartScreenAtStartup
			// 
			this.mitShowStartScreenAtStartup.Index = 4;
			resources.ApplyResources(this.mitShowStartScreenAtStartup, "mitShowStartScreenAtStartup");
			this.mitShowStartScreenAtStartup.Click += new System.EventHandler(this.mitShowStartScreenAtStartup_Click);
			// 
			// mitLanguages
			// 
			this.mitLanguages.Index = 5;
			resources.ApplyResources(this.mitLanguages, "mitLanguages");
			// 
			// _mnuTempScale
			// 
			this._mnuTempScale.Index = 6;
			this._mnuTempScale.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																						 this._mnuFahrenheit,
																						 this._mnuCelsius});
			resources.ApplyResources(this._mnuTempScale, "_mnuTempScale");
			// 
			// _mnuFahrenheit
			// 
			this._mnuFahrenheit.Index = 0;
			resources.ApplyResources(this._mnuFahrenheit, "_mnuFahrenheit");
			this._mnuFahrenheit.Click += new System.EventHandler(this.OnFahrenheitClick);
			// 
			// _mnuCelsius
			// 
			this._mnuCelsius.Index = 1;
			resources.ApplyResources(this._mnuCelsius, "_mnuCelsius");
			this._mnuCelsius.Click += new System.EventHandler(this.OnCelsiusClick);
			// 
			// mitWindow
			// 
			this.mitWindow.Index = 4;
			this.mitWindow.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																					 this.mitTabbedDocuments,
																					 this.mitMdiEnvironment,
																					 this.mitSeparator4,
																					 this.mitArrangeIcons,
																					 this.mitCascade,
																					 this.mitTileHorizontal,
																					 this.mitTileVertical,
																					 this.mitSeparator10,
																					 this.mitOpenDocuments});
			resources.ApplyResources(this.mitWindow, "mitWindow");
			// 
			// mitTabbedDocuments
			// 
			this.mitTabbedDocuments.Index = 0;
			resources.ApplyResources(this.mitTabbedDocuments, "mitTabbedDocuments");
			this.mitTabbedDocuments.Click += new System.EventHandler(this.mitTabbedDocuments_Click);
			// 
			// mitMdiEnvironment
			// 
			this.mitMdiEnvironment.Index = 1;
			resources.ApplyResources(this.mitMdiEnvironment, "mitMdiEnvironment");
			this.mitMdiEnvironment.Click += new System.EventHandler(this.mitMdiEnvironment_Click);
			// 
			// mitSeparator4
			// 
			this.mitSeparator4.Index = 2;
			resources.ApplyResources(this.mitSeparator4, "mitSeparator4");
			// 
			// mitArrangeIcons
			// 
			this.mitArrangeIcons.Index = 3;
			resources.ApplyResources(this.mitArrangeIcons, "mitArrangeIcons");
			this.mitArrangeIcons.Click += new System.EventHandler(this.mitArrangeIcons_Click);
			// 
			// mitCascade
			// 
			this.mitCascade.Index = 4;
			resources.ApplyResources(this.mitCascade, "mitCascade");
			this.mitCascade.Click += new System.EventHandler(this.mitCascade_Click);
			// 
			// mitTileHorizontal
			// 
			this.mitTileHorizontal.Index = 5;
			resources.ApplyResources(this.mitTileHorizontal, "mitTileHorizontal");
			this.mitTileHorizontal.Click += new System.EventHandler(this.mitTileHorizontal_Click);
			// 
			// mitTileVertical
			// 
			this.mitTileVertical.Index = 6;
			resources.ApplyResources(this.mitTileVertical, "mitTileVertical");
			this.mitTileVertical.Click += new System.EventHandler(this.mitTileVertical_Click);
			// 
			// mitSeparator10
			// 
			this.mitSeparator10.Index = 7;
			resources.ApplyResources(this.mitSeparator10, "mitSeparator10");
			// 
			// mitOpenDocuments
			// 
			this.mitOpenDocuments.Index = 8;
			this.mitOpenDocuments.MdiList = true;
			resources.ApplyResources(this.mitOpenDocuments, "mitOpenDocuments");
			// 
			// mitHelp
			// 
			this.mitHelp.Index = 5;
			this.mitHelp.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																					 this.mitContentsAndIndex,
																					 this.mitOperationsManual,
																					 this.mitSeparator18,
																					 this.mitOnlineRegistration,
																					 this.mitSeparator19,
																					 this.mitAbout});
			resources.ApplyResources(this.mitHelp, "mitHelp");
			// 
			// mitContentsAndIndex
			// 
			this.mitContentsAndIndex.Index = 0;
			resources.ApplyResources(this.mitContentsAndIndex, "mitContentsAndIndex");
			this.mitContentsAndIndex.Click += new System.EventHandler(this.mitContentsAndIndex_Click);
			// 
			// mitOperationsManual
			// 
			this.mitOperationsManual.Index = 1;
			resources.ApplyResources(this.mitOperationsManual, "mitOperationsManual");
			this.mitOperationsManual.Click += new System.EventHandler(this.mitOperationsManual_Click);
			// 
			// mitSeparator18
			// 
			this.mitSeparator18.Index = 2;
			resources.ApplyResources(this.mitSeparator18, "mitSeparator18");
			// 
			// mitOnlineRegistration
			// 
			resources.ApplyResources(this.mitOnlineRegistration, "mitOnlineRegistration");
			this.mitOnlineRegistration.Index = 3;
			this.mitOnlineRegistration.Click += new System.EventHandler(this.mitOnlineRegistration_Click);
			// 
			// mitSeparator19
			// 
			this.mitSeparator19.Index = 4;
			resources.ApplyResources(this.mitSeparator19, "mitSeparator19");
			// 
			// mitAbout
			// 
			this.mitAbout.Index = 5;
			resources.ApplyResources(this.mitAbout, "mitAbout");
			this.mitAbout.Click += new System.EventHandler(this.mitAbout_Click);
			// 
			// toolBar
			// 
			this.toolBar.Buttons.AddRange(
				new System.Windows.Forms.ToolBarButton[] {
																						 this.tbbSeparator0,
																						 this.tbbNew,
																						 this.tbbOpen,
																						 this.tbbSave,
																						 this.tbbClose,
																						 this.tbbSepatator1,
																						 this.tbbHorizontalGrid,
																						 this.tbbVerticalGrid,
																						 this.tbbSeparator2,
																						 this.tbbReportView});
			resources.ApplyResources(this.toolBar, "toolBar");
			this.toolBar.ImageList = this.imageList;
			this.toolBar.Name = "toolBar";
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// tbbSeparator0
			// 
			this.tbbSeparator0.Name = "tbbSeparator0";
			this.tbbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbNew
			// 
			resources.ApplyResources(this.tbbNew, "tbbNew");
			this.tbbNew.Name = "tbbNew";
			// 
			// tbbOpen
			// 
			resources.ApplyResources(this.tbbOpen, "tbbOpen");
			this.tbbOpen.Name = "tbbOpen";
			// 
			// tbbSave
			// 
			resources.ApplyResources(this.tbbSave, "tbbSave");
			this.tbbSave.Name = "tbbSave";
			// 
			// tbbClose
			// 
			resources.ApplyResources(this.tbbClose, "tbbClose");
			this.tbbClose.Name = "tbbClose";
			// 
			// tbbSepatator1
			// 
			this.tbbSepatator1.Name = "tbbSepatator1";
			this.tbbSepatator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbHorizontalGrid
			// 
			this.tbbHorizontalGrid.DropDownMenu = this.ctmGridLines;
			resources.ApplyResources(this.tbbHorizontalGrid, "tbbHorizontalGrid");
			this.tbbHorizontalGrid.Name = "tbbHorizontalGrid";
			this.tbbHorizontalGrid.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			// 
			// ctmGridLines
			// 
			this.ctmGridLines.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																						 this.mitVoltageGridLines,
																						 this.mitTemperatureGridLines,
																						 this.mitHumidityGridLines});
			// 
			// mitVoltageGridLines
			// 
			this.mitVoltageGridLines.Index = 0;
			resources.ApplyResources(this.mitVoltageGridLines, "mitVoltageGridLines");
			this.mitVoltageGridLines.Click += new System.EventHandler(this.mitVoltageGridLines_Click);
			// 
			// mitTemperatureGridLines
			// 
			this.mitTemperatureGridLines.Index = 1;
			resources.ApplyResources(this.mitTemperatureGridLines, "mitTemperatureGridLines");
			this.mitTemperatureGridLines.Click += new System.EventHandler(this.mitTemperatureGridLines_Click);
			// 
			// mitHumidityGridLines
			// 
			this.mitHumidityGridLines.Index = 2;
			resources.ApplyResources(this.mitHumidityGridLines, "mitHumidityGridLines");
			this.mitHumidityGridLines.Click += new System.EventHandler(this.mitHumidityGridLines_Click);
			// 
			// tbbVerticalGrid
			// 
			resources.ApplyResources(this.tbbVerticalGrid, "tbbVerticalGrid");
			this.tbbVerticalGrid.Name = "tbbVerticalGrid";
			this.tbbVerticalGrid.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// tbbSeparator2
			// 
			this.tbbSeparator2.Name = "tbbSeparator2";
			this.tbbSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbReportView
			// 
			resources.ApplyResources(this.tbbReportView, "tbbReportView");
			this.tbbReportView.Name = "tbbReportView";
			this.tbbReportView.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.White;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			this.imageList.Images.SetKeyName(4, "");
			this.imageList.Images.SetKeyName(5, "");
			this.imageList.Images.SetKeyName(6, "");
			this.imageList.Images.SetKeyName(7, "");
			// 
			// statusBar
			// 
			resources.ApplyResources(this.statusBar, "statusBar");
			this.statusBar.Name = "statusBar";
			// 
			// openFileDialog
			// 
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			// 
			// saveFileDialog
			// 
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// pnlFooter
			// 
			this.pnlFooter.Controls.Add(this.testHeader);
			resources.ApplyResources(this.pnlFooter, "pnlFooter");
			this.pnlFooter.Name = "pnlFooter";
			// 
			// bottomSplitter
			// 
			resources.ApplyResources(this.bottomSplitter, "bottomSplitter");
			this.bottomSplitter.Name = "bottomSplitter";
			this.bottomSplitter.TabStop = false;
			// 
			// pnlController
			// 
			this.pnlController.Controls.Add(this.controllerHolder);
			this.pnlController.Controls.Add(this.statusSplitter);
			this.pnlController.Controls.Add(this._currentMeasuresHolder);
			this.pnlController.Controls.Add(this.statusControl);
			resources.ApplyResources(this.pnlController, "pnlController");
			this.pnlController.Name = "pnlController";
			// 
			// statusSplitter
			// 
			resources.ApplyResources(this.statusSplitter, "statusSplitter");
			this.statusSplitter.Name = "statusSplitter";
			this.statusSplitter.TabStop = false;
			// 
			// _currentMeasuresHolder
			// 
			resources.ApplyResources(this._currentMeasuresHolder, "_currentMeasuresHolder");
			this._currentMeasuresHolder.Name = "_currentMeasuresHolder";
			this._currentMeasuresHolder.TabStop = false;
			// 
			// controllerSplitter
			// 
			resources.ApplyResources(this.controllerSplitter, "controllerSplitter");
			this.controllerSplitter.Name = "controllerSplitter";
			this.controllerSplitter.TabStop = false;
			// 
			// pnlRightMargin
			// 
			resources.ApplyResources(this.pnlRightMargin, "pnlRightMargin");
			this.pnlRightMargin.Name = "pnlRightMargin";
			// 
			// tabControl
			// 
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// importFileDialog
			// 
			resources.ApplyResources(this.importFileDialog, "importFileDialog");
			// 
			// exportFileDialog
			// 
			resources.ApplyResources(this.exportFileDialog, "exportFileDialog");
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(
				new System.Windows.Forms.MenuItem[] {
																						 this.cmiShowVoltageGridLines,
																						 this.cmiShowVerticalGridLines,
																						 this.cmiSepataror0,
																						 this.cmiIncreaseVoltageRange,
																						 this.cmiDecreaseVoltageRange,
																						 this.cmiMoveVoltageTraceDown,
																						 this.cmiMoveVoltageTraceUp,
																						 this.cmiSeparator1,
																						 this.cmiVoltageAutoBalance,
																						 this.cmiVoltageAutoMinMax,
																						 this.cmiSeparator2,
																						 this.cmiIncreaseTimeScale,
																						 this.cmiDecreaseTimeScale,
																						 this.cmiSeparator3,
																						 this.cmiTimeScaleAutoFit});
			// 
			// cmiShowVoltageGridLines
			// 
			this.cmiShowVoltageGridLines.Index = 0;
			resources.ApplyResources(this.cmiShowVoltageGridLines, "cmiShowVoltageGridLines");
			this.cmiShowVoltageGridLines.Click += new System.EventHandler(this.cmiShowVoltageGridLines_Click);
			// 
			// cmiShowVerticalGridLines
			// 
			this.cmiShowVerticalGridLines.Index = 1;
			resources.ApplyResources(this.cmiShowVerticalGridLines, "cmiShowVerticalGridLines");
			this.cmiShowVerticalGridLines.Click += new System.EventHandler(this.cmiShowVerticalGridLines_Click);
			// 
			// cmiSepataror0
			// 
			this.cmiSepataror0.Index = 2;
			resources.ApplyResources(this.cmiSepataror0, "cmiSepataror0");
			// 
			// cmiIncreaseVoltageRange
			// 
			this.cmiIncreaseVoltageRange.Index = 3;
			resources.ApplyResources(this.cmiIncreaseVoltageRange, "cmiIncreaseVoltageRange");
			this.cmiIncreaseVoltageRange.Click += new System.EventHandler(this.cmiIncreaseVoltageRange_Click);
			// 
			// cmiDecreaseVoltageRange
			// 
			this.cmiDecreaseVoltageRange.Index = 4;
			resources.ApplyResources(this.cmiDecreaseVoltageRange, "cmiDecreaseVoltageRange");
			this.cmiDecreaseVoltageRange.Click += new System.EventHandler(this.cmiDecreaseVoltageRange_Click);
			// 
			// cmiMoveVoltageTraceDown
			// 
			this.cmiMoveVoltageTraceDown.Index = 5;
			resources.ApplyResources(this.cmiMoveVoltageTraceDown, "cmiMoveVoltageTraceDown");
			this.cmiMoveVoltageTraceDown.Click += new System.EventHandler(this.cmiMoveVoltageTraceDown_Click);
			// 
			// cmiMoveVoltageTraceUp
			// 
			this.cmiMoveVoltageTraceUp.Index = 6;
			resources.ApplyResources(this.cmiMoveVoltageTraceUp, "cmiMoveVoltageTraceUp");
			this.cmiMoveVoltageTraceUp.Click += new System.EventHandler(this.cmiMoveVoltageTraceUp_Click);
			// 
			// cmiSeparator1
			// 
			this.cmiSeparator1.Index = 7;
			resources.ApplyResources(this.cmiSeparator1, "cmiSeparator1");
			// 
			// cmiVoltageAutoBalance
			// 
			this.cmiVoltageAutoBalance.Index = 8;
			resources.ApplyResources(this.cmiVoltageAutoBalance, "cmiVoltageAutoBalance");
			this.cmiVoltageAutoBalance.Click += new System.EventHandler(this.cmiVoltageAutoBalance_Click);
			// 
			// cmiVoltageAutoMinMax
			// 
			this.cmiVoltageAutoMinMax.Index = 9;
			resources.ApplyResources(this.cmiVoltageAutoMinMax, "cmiVoltageAutoMinMax");
			this.cmiVoltageAutoMinMax.Click += new System.EventHandler(this.cmiVoltageAutoMinMax_Click);
			// 
			// cmiSeparator2
			// 
			this.cmiSeparator2.Index = 10;
			resources.ApplyResources(this.cmiSeparator2, "cmiSeparator2");
			// 
			// cmiIncreaseTimeScale
			// 
			this.cmiIncreaseTimeScale.Index = 11;
			resources.ApplyResources(this.cmiIncreaseTimeScale, "cmiIncreaseTimeScale");
			this.cmiIncreaseTimeScale.Click += new System.EventHandler(this.cmiIncreaseTimeScale_Click);
			// 
			// cmiDecreaseTimeScale
			// 
			this.cmiDecreaseTimeScale.Index = 12;
			resources.ApplyResources(this.cmiDecreaseTimeScale, "cmiDecreaseTimeScale");
			this.cmiDecreaseTimeScale.Click += new System.EventHandler(this.cmiDecreaseTimeScale_Click);
			// 
			// cmiSeparator3
			// 
			this.cmiSeparator3.Index = 13;
			resources.ApplyResources(this.cmiSeparator3, "cmiSeparator3");
			// 
			// cmiTimeScaleAutoFit
			// 
			this.cmiTimeScaleAutoFit.Index = 14;
			resources.ApplyResources(this.cmiTimeScaleAutoFit, "cmiTimeScaleAutoFit");
			this.cmiTimeScaleAutoFit.Click += new System.EventHandler(this.cmiTimeScaleAutoFit_Click);
			// 
			// controllerHolder
			// 
			this.controllerHolder.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.controllerHolder, "controllerHolder");
			this.controllerHolder.Name = "controllerHolder";
			// 
			// statusControl
			// 
			this.statusControl.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.statusControl, "statusControl");
			this.statusControl.Name = "statusControl";
			// 
			// testHeader
			// 
			resources.ApplyResources(this.testHeader, "testHeader");
			this.testHeader.Name = "testHeader";
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.pnlRightMargin);
			this.Controls.Add(this.controllerSplitter);
			this.Controls.Add(this.pnlController);
			this.Controls.Add(this.bottomSplitter);
			this.Controls.Add(this.pnlFooter);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.toolBar);
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.FormClosed += new FormClosedEventHandler(this.OnClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.MdiChildActivate += new System.EventHandler(this.MainForm_MdiChildActivate);
			this.pnlFooter.ResumeLayout(false);
			this.pnlController.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion		

		#region Language resources

		public void LoadLanguageResources()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action(LoadLanguageResources));
				return;
			}

			this.Text = AutoAnalysis.MAIN_TITLE;
			LoadMenus();
		}

		void LoadMenus()
		{
			LoadFileMenu();
			LoadEditMenu();
			LoadDocumentMenu();
			LoadViewMenu();
			LoadWindowMenu();
			LoadHelpMenu();
			LoadContextMenu();
			LoadToolbar();
		}

		string StripString(string decoratedText)
		{
			return decoratedText.Replace("&", string.Empty);
		}

		void LoadToolbar()
		{
			tbbNew.ToolTipText = StripString(AutoAnalysis.MNU_NEW);
			tbbOpen.ToolTipText = StripString(AutoAnalysis.MNU_OPEN);
			tbbSave.ToolTipText = StripString(AutoAnalysis.MNU_SAVE);
			tbbClose.ToolTipText = StripString(AutoAnalysis.MNU_CLOSE);
			tbbHorizontalGrid.ToolTipText = StripString(AutoAnalysis.MNU_SHOW_VERTICAL_GRID);
			tbbVerticalGrid.ToolTipText = StripString(AutoAnalysis.MNU_SHOW_HORIZONTAL_GRID);
			tbbReportView.ToolTipText = StripString(AutoAnalysis.TOGGLE_CHART_REPORT);
			mitVoltageGridLines.Text = StripString(AutoAnalysis.VOLTAGE);
			mitHumidityGridLines.Text = StripString(AutoAnalysis.HUMIDITY);
			mitTemperatureGridLines.Text = StripString(AutoAnalysis.TEMPERATURE);
		}

		void LoadFileMenu()
		{
			mitFile.Text = AutoAnalysis.MNU_FILE;
			mitNew.Text = AutoAnalysis.MNU_NEW;
			mitOpen.Text = AutoAnalysis.MNU_OPEN;
			mitExit.Text = AutoAnalysis.MNU__EXIT;
			mitClose.Text = AutoAnalysis.MNU_CLOSE;
			mitExport.Text = AutoAnalysis.MNU_EXPORT;
			mitExportReport.Text = AutoAnalysis.MNU_EXPORT_REPORT;
			mitImport.Text = AutoAnalysis.MNU_IMPORT;
			mitImportFromDevice.Text = AutoAnalysis.MNU_IMPORT_FROM;
			mitPrint.Text = AutoAnalysis.MNU_PRINT;
			mitPrintOptions.Text = AutoAnalysis.MNU_PRINT_OPTIONS;
			mitSave.Text = AutoAnalysis.MNU_SAVE;
			mitSaveAll.Text = AutoAnalysis.MNU_SAVE_ALL;
			mitSaveAs.Text = AutoAnalysis.MNU_SAVE_AS;
			mitSessionWizard.Text = AutoAnalysis.MNU_WIZARD;
		}

		void LoadEditMenu()
		{
			mitEdit.Text = AutoAnalysis.MNU_EDIT;
			mitDeviceControl.Text = AutoAnalysis.MNU_DEVICE_CONTROL;
			mitCurrentMeasures.Text = AutoAnalysis.MNU_CURRENT_MEASURES;
			mitChartControl.Text = AutoAnalysis.MNU_CHARTCONTROL;
			mitTrimming.Text = AutoAnalysis.MNU_TRIMMING;
			mitChargeAnalysis.Text = AutoAnalysis.MNU_VOLTAGE_ANALYSIS;
			mitDecayAnalysis.Text = AutoAnalysis.MNU_DECAY_ANALYSIS;
			mitAdjustPeaks.Text = AutoAnalysis.MNU_ADJUST_POINTS;
			mitStartData.Text = AutoAnalysis.MNU_START;
			mitRecordData.Text = AutoAnalysis.MNU_RECORD;
			mitPauseData.Text = AutoAnalysis.MNU_PAUSE;
			mitStopData.Text = AutoAnalysis.MNU_STOP;
			mitVoltageAutoBalance.Text = AutoAnalysis.MNU_VOLTAGE_AUTO_BALANCE;
			mitTimeScaleAutoFit.Text = AutoAnalysis.MNU_TIME_SCALE_AUTO_FIT;
		}

		void LoadDocumentMenu()
		{
			mitDocument.Text = AutoAnalysis.MNU_DOCUMENT;
			mitScaleFactors.Text = AutoAnalysis.MNU_SCALE_FACTORS;
			mitStripChartView.Text = AutoAnalysis.MNU_STRIP_CHART_VIEW;
			mitReportView.Text = AutoAnalysis.MNU_REPORT_VIEW;
			mitVoltageCustomLabels.Text = AutoAnalysis.MNU_VOLTAGE_CUSTOM_LABELS;
			mitTemperatureCustomLabels.Text = AutoAnalysis.MNU_TEMP_CUSTOM_LABELS;
			mitHumidityCustomLabels.Text = AutoAnalysis.MNU_HUMID_CUSTOM_LABELS;
			mitVoltageAnalysisLabels.Text = AutoAnalysis.MNU_VOLTAGE_ANALYSIS_LABELS;
			mitAppearanceOptions.Text = AutoAnalysis.MNU_OPTIONS;
			mitRemarks.Text = AutoAnalysis.MNU_REMARKS;
		}

		void LoadViewMenu()
		{
			mitView.Text = AutoAnalysis.MNU_VIEW;
			mitShowToolbar.Text = AutoAnalysis.MNU_SHOW_TOOLBAR;
			mitShowLeftPanel.Text = AutoAnalysis.MNU_SHOW_LEFT_PANEL;
			mitShowTestInformation.Text = AutoAnalysis.MNU_SHOW_TEST_INFO;
			mitShowStartScreenAtStartup.Text = AutoAnalysis.MNU_START_SCREEN;
			mitLanguages.Text = AutoAnalysis.MNU_LANGUAGES;
			_mnuTempScale.Text = AutoAnalysis.TEMP_SCALE;
		}

		void LoadWindowMenu()
		{
			mitWindow.Text = AutoAnalysis.MNU_WINDOW;
			mitTabbedDocuments.Text = AutoAnalysis.MNU_TABBED_DOCS;
			mitMdiEnvironment.Text = AutoAnalysis.MNU_MDI;
			mitArrangeIcons.Text = AutoAnalysis.MNU_ARRANGE_ICONS;
			mitCascade.Text = AutoAnalysis.MNU_CASCADE;
			mitTileHorizontal.Text = AutoAnalysis.MNU_TILE_HORIZONTAL;
			mitTileVertical.Text = AutoAnalysis.MNU_TILE_VERTICAL;
			mitOpenDocuments.Text = AutoAnalysis.MNU_OPEN_DOCS;
		}

		void LoadHelpMenu()
		{
			mitHelp.Text = AutoAnalysis.MNU_HELP;
			if (Thread.CurrentThread.CurrentUICulture.Parent.Name == "en" || Thread.CurrentThread.CurrentUICulture.Name == "en")
				mitContentsAndIndex.Text = AutoAnalysis.MNU_CONTENT_INDEX;
			else
				mitContentsAndIndex.Text = string.Format("{0} (English only)", AutoAnalysis.MNU_CONTENT_INDEX);
			mitOperationsManual.Text = AutoAnalysis.MNU_MANUAL;
			mitOnlineRegistration.Text = AutoAnalysis.MNU_REGISTRATION;
			mitAbout.Text = AutoAnalysis.MNU_ABOUT;
		}

		void LoadContextMenu()
		{
			cmiShowVoltageGridLines.Text = AutoAnalysis.MNU_SHOW_VOLTAGE_GRID;
			cmiShowVerticalGridLines.Text = AutoAnalysis.MNU_SHOW_VERTICAL_GRID;
			cmiIncreaseVoltageRange.Text = AutoAnalysis.MNU_INCREASE_VOLTAGE_RANGE;
			cmiDecreaseVoltageRange.Text = AutoAnalysis.MNU_DECREASE_VOLTAGE_RANGE;
			cmiMoveVoltageTraceDown.Text = AutoAnalysis.MNU_MOVE_VOLTAGE_DOWN;
			cmiMoveVoltageTraceUp.Text = AutoAnalysis.MNU_MOVE_VOLTAGE_UP;
			cmiVoltageAutoBalance.Text = AutoAnalysis.MNU_VOLTAGE_AUTO_BALANCE;
			cmiVoltageAutoMinMax.Text = AutoAnalysis.MNU_VOLTAGE_AUTO_MINMAX;
			cmiIncreaseTimeScale.Text = AutoAnalysis.MNU_INCREASE_TIME_SCALE;
			cmiDecreaseTimeScale.Text = AutoAnalysis.MNU_DECREASE_TIME_SCALE;
			cmiTimeScaleAutoFit.Text = AutoAnalysis.MNU_TIME_SCALE_AUTO_FIT;
		}

		#endregion

		#region Form level globals

		public const string appearanceBaseKey = "AppearanceScheme";
		public const string defaultAppearanceSchemeKey = "DefaultAppearanceScheme";
		public const string usePrintAppearanceSchemeKey = "UsePrintAppearanceScheme";
		public const string printAppearanceSchemeKey = "PrintAppearanceScheme";
		private AlveTra.AutoAnalysis.Status.StatusControl statusControl;
		private System.Windows.Forms.GroupBox _currentMeasuresHolder;
		private System.Windows.Forms.MenuItem _mnuTempScale;
		private System.Windows.Forms.MenuItem _mnuFahrenheit;
		private System.Windows.Forms.MenuItem _mnuCelsius;
		public static Settings Settings;
		private static MainForm _this;
		private static DocumentHolder _document;
		private static ArrayList _documentList;
		private static ResourceManager _resMgr = null;
		private static PropertyObject[] _defaultPropertyObjects;
		private static GlobalProperties _defaultGlobalProperties;
		private static MeterProperties _defaultVoltageProperties;
		private static MeterProperties _defaultTemperatureProperties;
		private static MeterProperties _defaultHumidityProperties;
		private static AnalysisLabelCollectionEditorForm _analysisLabelEditorDialog;
		private static ChartControlForm _chartControlDialog;
		private static CurrentMeasuresForm _currentMeasuresDialog;
		private static CurrentMeasures _currentMeasures;
		private static DeviceControlForm _deviceControlDialog;
		private static EditingControlForm _editingControlDialog;
		private static ImportFromDeviceForm _importFromDeviceDialog;
		private static ImportFromExcelForm _importFromExcelDialog;
		private static LabelCollectionEditorForm _labelEditorDialog;
		private static PrintOptionsForm _printOptionsDialog;
		private static PropertyEditorForm _propertyEditorDialog;
		private static RemarksForm _remarksDialog;
		private static ScaleFactorForm _scaleFactorDialog;
		private static SessionWizardForm _sessionWizardDialog;
		private static UpdateDisplayHandler _displayHandler;
		private static int _newDocumentNumber;
		private static int _offloadedDocumentNumber;
		private static int _importedDocumentNumber;
		private static bool _startScreenAlreadyShown;
		private static bool _beingSwitched;
		private static bool _beingClosed;
		private MainMenu mainMenu;
		private System.Windows.Forms.MenuItem mitFile;
		private System.Windows.Forms.MenuItem mitEdit;
		private System.Windows.Forms.MenuItem mitView;
		private System.Windows.Forms.MenuItem mitHelp;
		private System.Windows.Forms.MenuItem mitExit;
		private System.Windows.Forms.MenuItem mitAbout;
		private System.Windows.Forms.MenuItem mitSeparator1;
		private System.Windows.Forms.MenuItem mitOpen;
		private System.Windows.Forms.MenuItem mitSave;
		private System.Windows.Forms.MenuItem mitSaveAs;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.MenuItem mitSessionWizard;
		private System.Windows.Forms.MenuItem mitNew;
		private System.Windows.Forms.MenuItem mitPrint;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.MenuItem mitSeparator2;
		private System.Windows.Forms.MenuItem mitSeparator3;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.MenuItem mitChargeAnalysis;
		private System.Windows.Forms.MenuItem mitDecayAnalysis;
		private System.Windows.Forms.ToolBarButton tbbSeparator0;
		private System.Windows.Forms.Panel pnlFooter;
		private System.Windows.Forms.Splitter bottomSplitter;
		private System.Windows.Forms.Panel pnlController;
		private System.Windows.Forms.Splitter controllerSplitter;
		private System.Windows.Forms.MenuItem mitSeparator0;
		private System.Windows.Forms.MenuItem mitWindow;
		private System.Windows.Forms.MenuItem mitTabbedDocuments;
		private System.Windows.Forms.MenuItem mitMdiEnvironment;
		private System.Windows.Forms.MenuItem mitCascade;
		private System.Windows.Forms.MenuItem mitArrangeIcons;
		private System.Windows.Forms.MenuItem mitTileVertical;
		private System.Windows.Forms.MenuItem mitTileHorizontal;
		private System.Windows.Forms.Panel pnlRightMargin;
		private TabControl tabControl;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolBarButton tbbNew;
		private System.Windows.Forms.ToolBarButton tbbOpen;
		private System.Windows.Forms.ToolBarButton tbbClose;
		private System.Windows.Forms.MenuItem mitSeparator7;
		private LoggerDataAdapter loggerDataAdapter;
		private System.Windows.Forms.MenuItem mitSaveAll;
		private System.Windows.Forms.MenuItem mitClose;
		private System.Windows.Forms.MenuItem mitSeparator10;
		private System.Windows.Forms.MenuItem mitOpenDocuments;
		private AlveTra.AutoAnalysis.Header.TestHeader testHeader;
		private System.Windows.Forms.Splitter statusSplitter;
		private ControllerHolder controllerHolder;
		private System.Windows.Forms.ToolBarButton tbbSave;
		private System.Windows.Forms.ToolBarButton tbbSepatator1;
		private System.Windows.Forms.MenuItem mitTrimming;
		private System.Windows.Forms.MenuItem mitAdjustPeaks;
		private System.Windows.Forms.MenuItem mitVoltageCustomLabels;
		private System.Windows.Forms.MenuItem mitTemperatureCustomLabels;
		private System.Windows.Forms.MenuItem mitHumidityCustomLabels;
		private System.Windows.Forms.MenuItem mitSeparator4;
		private System.Windows.Forms.MenuItem mitSeperator3;
		private System.Windows.Forms.MenuItem mitSeparator5;
		private System.Windows.Forms.MenuItem mitShowStartScreenAtStartup;
		private System.Windows.Forms.MenuItem mitPrintOptions;
		private System.Windows.Forms.MenuItem mitImportFromDevice;
		private System.Windows.Forms.MenuItem mitSeparator8;
		private System.Windows.Forms.MenuItem mitSeparator9;
		private System.Windows.Forms.MenuItem mitImport;
		private System.Windows.Forms.MenuItem mitExportReport;
		private System.Windows.Forms.MenuItem mitSeparator11;
		private System.Windows.Forms.MenuItem mitVoltageAnalysisLabels;
		private System.Windows.Forms.MenuItem mitExport;
		private System.Windows.Forms.OpenFileDialog importFileDialog;
		private System.Windows.Forms.SaveFileDialog exportFileDialog;
		private System.Windows.Forms.MenuItem mitAppearanceOptions;
		private System.Windows.Forms.MenuItem mitSeparator12;
		private System.Windows.Forms.MenuItem mitDeviceControl;
		private System.Windows.Forms.MenuItem mitRemarks;
		private System.Windows.Forms.MenuItem mitSeparator13;
		private System.Windows.Forms.MenuItem mitCurrentMeasures;
		private System.Windows.Forms.ToolBarButton tbbReportView;
		private System.Windows.Forms.ToolBarButton tbbHorizontalGrid;
		private System.Windows.Forms.ToolBarButton tbbVerticalGrid;
		private System.Windows.Forms.ToolBarButton tbbSeparator2;
		private System.Windows.Forms.ContextMenu ctmGridLines;
		private System.Windows.Forms.MenuItem mitVoltageGridLines;
		private System.Windows.Forms.MenuItem mitTemperatureGridLines;
		private System.Windows.Forms.MenuItem mitHumidityGridLines;
		private System.Windows.Forms.MenuItem mitReportView;
		private System.Windows.Forms.MenuItem mitStripChartView;
		private System.Windows.Forms.MenuItem mitDocument;
		private System.Windows.Forms.MenuItem mitSeparator6;
		private System.Windows.Forms.MenuItem mitShowLeftPanel;
		private System.Windows.Forms.MenuItem mitShowToolbar;
		private System.Windows.Forms.MenuItem mitShowTestInformation;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem cmiShowVoltageGridLines;
		private System.Windows.Forms.MenuItem cmiShowVerticalGridLines;
		private System.Windows.Forms.MenuItem cmiSepataror0;
		private System.Windows.Forms.MenuItem cmiIncreaseVoltageRange;
		private System.Windows.Forms.MenuItem cmiDecreaseVoltageRange;
		private System.Windows.Forms.MenuItem cmiMoveVoltageTraceDown;
		private System.Windows.Forms.MenuItem cmiMoveVoltageTraceUp;
		private System.Windows.Forms.MenuItem cmiSeparator1;
		private System.Windows.Forms.MenuItem cmiVoltageAutoBalance;
		private System.Windows.Forms.MenuItem cmiVoltageAutoMinMax;
		private System.Windows.Forms.MenuItem cmiSeparator2;
		private System.Windows.Forms.MenuItem cmiIncreaseTimeScale;
		private System.Windows.Forms.MenuItem cmiDecreaseTimeScale;
		private System.Windows.Forms.MenuItem cmiSeparator3;
		private System.Windows.Forms.MenuItem cmiTimeScaleAutoFit;
		private System.Windows.Forms.MenuItem mitChartControl;
		private System.Windows.Forms.MenuItem mitSeparator14;
		private System.Windows.Forms.MenuItem mitScaleFactors;
		private System.Windows.Forms.MenuItem mitSeparator15;
		private System.Windows.Forms.MenuItem mitStartData;
		private System.Windows.Forms.MenuItem mitRecordData;
		private System.Windows.Forms.MenuItem mitPauseData;
		private System.Windows.Forms.MenuItem mitStopData;
		private System.Windows.Forms.MenuItem mitSeparator16;
		private System.Windows.Forms.MenuItem mitTimeScaleAutoFit;
		private System.Windows.Forms.MenuItem mitVoltageAutoBalance;
		private System.Windows.Forms.MenuItem mitSeparator18;
		private System.Windows.Forms.MenuItem mitOperationsManual;
		private System.Windows.Forms.MenuItem mitSeparator19;
		private System.Windows.Forms.MenuItem mitOnlineRegistration;
		private System.Windows.Forms.MenuItem mitContentsAndIndex;
		private System.Windows.Forms.MenuItem mitLanguages;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructor, destructor and initialization
		static MainForm()
		{
			Settings = Settings.Load();
			if (Settings == null)
				Settings = new Settings();

			_defaultPropertyObjects = new PropertyObject[4];
			_defaultPropertyObjects[0] = _defaultGlobalProperties = new GlobalProperties(null);
			_defaultPropertyObjects[1] = _defaultVoltageProperties = new MeterProperties(null);
			_defaultPropertyObjects[2] = _defaultTemperatureProperties = new MeterProperties(null);
			_defaultPropertyObjects[3] = _defaultHumidityProperties = new MeterProperties(null);
			_displayHandler = new UpdateDisplayHandler(OnSetDocument);
		}

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_documentList = new ArrayList();

			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			_this = this;

			_this.loggerDataAdapter = new LoggerDataAdapter();
			_currentMeasures = new CurrentMeasures();
			_currentMeasuresHolder.Controls.Add(_currentMeasures);
			_currentMeasures.Top = 8;
			_currentMeasures.Left = 2;
			_currentMeasures.Width = _currentMeasuresHolder.Width - 4;
			_currentMeasures.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread()]
		static void Main() 
		{
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Autoanalysis {0} {1} started", Assembly.GetExecutingAssembly().GetName().Version,
				Environment.Is64BitProcess ? "64-bit" : "32-bit");
			Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "{0}, {1}, service pack: {2}", GetMachineOS(), 
				Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit",
				string.IsNullOrEmpty(Environment.OSVersion.ServicePack) ? "None" : Environment.OSVersion.ServicePack);

			// Enable Windows XP visual styles
			Application.EnableVisualStyles();
			Application.DoEvents();
			SplashForm.ShowSplashScreen();
			Thread.Sleep(5000);
			SplashForm.CloseSplashScreen();
			Application.Run(new MainForm());
		}

		private static void SetLanguage()
		{
			_resMgr = new ResourceManager("AlveTra.AutoAnalysis.AutoAnalysis", Assembly.GetExecutingAssembly());
			if (_resMgr == null)
				return;

			_this.LoadLanguageResources();
			if (_editingControlDialog != null)
				_editingControlDialog.LoadLanguageResources();
			if (_chartControlDialog != null)
				_chartControlDialog.LoadLanguageResources();
			if (_this.controllerHolder != null)
				_this.controllerHolder.LoadLanguageResources();
			if (_currentMeasuresDialog != null)
				_currentMeasuresDialog.LoadLanguageResources();
			if (_currentMeasures != null)
				_currentMeasures.LoadLanguageResources();
			if (_deviceControlDialog != null)
				_deviceControlDialog.LoadLanguageResources();
			if (_scaleFactorDialog != null)
				_scaleFactorDialog.LoadLanguageResources();
			if (_remarksDialog != null)
				_remarksDialog.LoadLanguageResources();
			if (_printOptionsDialog != null)
				_printOptionsDialog.LoadLanguageResources();
			if (_this.testHeader != null)
				_this.testHeader.LoadLanguageResources();
			if (_importFromDeviceDialog != null)
				_importFromDeviceDialog.LoadLanguageResources();
			if (_importFromExcelDialog != null)
				_importFromExcelDialog.LoadLanguageResources();
			if (_analysisLabelEditorDialog != null)
				_analysisLabelEditorDialog.LoadLanguageResources();
			if (_labelEditorDialog != null)
				_labelEditorDialog.LoadLanguageResources();
			if (_sessionWizardDialog != null)
				_sessionWizardDialog.LoadLanguageResources();
		}

		static void LoadLanguageMenu()
		{
			// Load language & languages menu
			var languages = RegionalManager.Instance.SupportedLanguages;

			if ((languages == null || languages.Count <= 1))
			{
				_this.mitLanguages.Enabled = false;
			}

			foreach (var lang in languages)
			{
				var item = new MenuItem
				{
					Text = lang,
					Tag = lang,
				};
				item.Click += (source, e) =>
				{
					RegionalManager.Instance.SetLanguage(((MenuItem) source).Tag as string);
					foreach (MenuItem menu in _this.mitLanguages.MenuItems)
						menu.Checked = menu.Equals(source);
				};

				if (lang == RegionalManager.Instance.SelectedLanguage)
				{
					// Apply the previously selected language
					RegionalManager.Instance.SetLanguage(item.Tag as string);
					item.Checked = true;
				}

				_this.mitLanguages.MenuItems.Add(item);
			}
		}

		static void ImplementTemperatureScaleSetting()
		{
			if (RegionalManager.Instance.TermeratureScale == TermeratureScale.Fahrenheit)
			{
				_this._mnuFahrenheit.Checked = true;
				_this._mnuCelsius.Checked = false;
				DefaultGlobalProperties.TempAxesVisibility = TempAxesVisibility.Fahrenheit;
				return;
			}

			_this._mnuFahrenheit.Checked = false;
			_this._mnuCelsius.Checked = true;
			DefaultGlobalProperties.TempAxesVisibility = TempAxesVisibility.Celsius;
		}

		static string GetMachineOS()
		{
			// These are the current platforms we support
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				// Verify for NT platforms
				if (Environment.OSVersion.Version.Major <= 4)
					return String.Format("Windows NT {0}", Environment.OSVersion.Version.ToString());

				if (Environment.OSVersion.Version.Major == 5)
				{
					if (Environment.OSVersion.Version.Minor == 0)
						return String.Format("Windows 2000 {0}", Environment.OSVersion.Version.ToString());

					return String.Format("Windows XP {0}", Environment.OSVersion.Version.ToString());
				}
				
				if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1)
					return String.Format("Windows 7 {0}", Environment.OSVersion.Version.ToString());
			}

			if (Environment.OSVersion.Platform == PlatformID.Win32Windows &&
				Environment.OSVersion.Version.Major >= 4)
			{
				if (Environment.OSVersion.Version.Minor == 0)
					return String.Format("Windows 95 {0}", Environment.OSVersion.Version.ToString());
				else if (Environment.OSVersion.Version.Minor < 90)
					return String.Format("Windows 98 {0}", Environment.OSVersion.Version.ToString());

				return String.Format("Windows Millenim Edition {0}", Environment.OSVersion.Version.ToString());
			}

			return Environment.OSVersion.ToString();
		}

		private bool IsAnyDocumentModified()
		{
			foreach (DocumentHolder documentHolder in _documentList)
				if (documentHolder.Modified)
					return true;

			return false;
		}

		private void UpdateControlState()
		{
			if (_document != null)
			{
				bool isMdi = IsMdiContainer;
				bool isVoltageGen = (_document.Type == DocumentType.VoltageGen);
				bool isDecay = (_document.Type == DocumentType.Decay);
				bool isProcessed = (_document.Status == DocumentStatus.Processed);
				bool isUnprocessed = (_document.ProcessingStatus == ProcessingStatus.None);
				bool isReportView = (_document.ViewType == ViewerType.ReportView);

				mitSave.Enabled = tbbSave.Enabled = isUnprocessed;
				mitSaveAs.Enabled = isUnprocessed;
				mitSaveAll.Enabled = IsAnyDocumentModified();
				mitClose.Enabled = tbbClose.Enabled = true;
				mitExport.Enabled = isUnprocessed;
				mitExportReport.Enabled = isProcessed && isReportView;
				mitPrint.Enabled = isProcessed && isReportView;
				mitPrintOptions.Enabled = isProcessed && isReportView;
				mitScaleFactors.Enabled = isUnprocessed && !isReportView;
				mitRemarks.Enabled = isUnprocessed;
				mitDeviceControl.Enabled = isUnprocessed && !isReportView;
				mitStripChartView.Enabled = isProcessed && isUnprocessed;
				mitReportView.Enabled = isProcessed && isUnprocessed;
				tbbReportView.Enabled = isProcessed && isUnprocessed;

				ShowCurrentMeasures();

				mitVoltageCustomLabels.Enabled = isUnprocessed && !isReportView;
				mitTemperatureCustomLabels.Enabled = isUnprocessed && !isReportView;
				mitHumidityCustomLabels.Enabled = isUnprocessed && !isReportView;
				mitVoltageAnalysisLabels.Enabled = (isDecay || (isVoltageGen && isProcessed)) && isUnprocessed && !isReportView;
				mitAppearanceOptions.Enabled = isUnprocessed && !isReportView;

				tbbHorizontalGrid.Enabled = tbbVerticalGrid.Enabled = isUnprocessed && !isReportView;

				mitArrangeIcons.Enabled = isMdi;
				mitCascade.Enabled = isMdi;
				mitTileHorizontal.Enabled = isMdi;
				mitTileVertical.Enabled = isMdi;
				mitOpenDocuments.Enabled = isMdi;
			}
			else
			{
				mitSave.Enabled = tbbSave.Enabled = false;
				mitSaveAs.Enabled = false;
				mitSaveAll.Enabled = false;
				mitClose.Enabled = tbbClose.Enabled = false;
				mitExport.Enabled = false;
				mitExportReport.Enabled = false;
				mitPrint.Enabled = false;
				mitPrintOptions.Enabled = false;
				mitScaleFactors.Enabled = false;
				mitRemarks.Enabled = false;
				mitDeviceControl.Enabled = true;
				mitStripChartView.Enabled = false;
				mitReportView.Enabled = false;
				tbbReportView.Enabled = false;
				mitVoltageCustomLabels.Enabled = false;
				mitTemperatureCustomLabels.Enabled = false;
				mitHumidityCustomLabels.Enabled = false;
				mitVoltageAnalysisLabels.Enabled = false;
				mitAppearanceOptions.Enabled = false;

				tbbHorizontalGrid.Enabled = false;
				tbbVerticalGrid.Enabled = false;
				mitArrangeIcons.Enabled = false;
				mitCascade.Enabled = false;
				mitTileHorizontal.Enabled = false;
				mitTileVertical.Enabled = false;
				mitOpenDocuments.Enabled = false;

				ShowCurrentMeasures();
			}
		}

		private void UpdateToolbarButtonState(DocumentHolder document)
		{
			if (document != null)
			{
				mitVoltageGridLines.Enabled = true;
				mitTemperatureGridLines.Enabled = document.IstemperatureAxisVisible;
				mitHumidityGridLines.Enabled = document.IsHumidityAxisVisible;

				bool showVoltageGridLines = document.IsHorizontalGridVisible(1);
				bool showVerticalGridLines = document.IsVerticalGridVisible();
				mitVoltageGridLines.Checked = showVoltageGridLines;
				mitTemperatureGridLines.Checked = document.IsHorizontalGridVisible(2);
				mitHumidityGridLines.Checked = document.IsHorizontalGridVisible(3);
				tbbVerticalGrid.Pushed = showVerticalGridLines;
				tbbReportView.Pushed = (document.ViewType == ViewerType.ReportView);

				ShowCurrentMeasures();

				cmiShowVoltageGridLines.Checked = showVoltageGridLines;
				cmiShowVerticalGridLines.Checked = showVerticalGridLines;
				cmiTimeScaleAutoFit.Enabled = !document.IsPlaying();
			}
			else
			{
				mitVoltageGridLines.Checked = false;
				mitTemperatureGridLines.Checked = false;
				mitHumidityGridLines.Checked = false;
				cmiShowVoltageGridLines.Checked = false;
				cmiShowVerticalGridLines.Checked = false;
				tbbVerticalGrid.Pushed = false;
				tbbReportView.Pushed = false;

				ShowCurrentMeasures();
			}
		}

		private void ShowMdiForm(DocumentHolder document)
		{
			Form documentParent = document.GetAsForm();
			documentParent.MdiParent = _this;
			documentParent.Show();
		}

		private void HideMdiForm(Form form)
		{
			// Mono's Form (only Mono's has the field window_manager) keeps its MDI window manager
			// subscribed to the form's events after MdiParent = null, whose handlers then throw, and
			// recreates the form's handle there, always shown: unsubscribe them, and destroy the
			// form's handle first, so that none is recreated (a new one is made when the form is
			// shown again).
			object manager = typeof(Form).GetField("window_manager", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
			if (manager != null)
			{
				foreach (string name in new[] { "TextChanged", "SizeChanged", "LocationChanged", "VisibleChanged" })
					typeof(Form).GetEvent(name).RemoveEventHandler(form, Delegate.CreateDelegate(typeof(EventHandler), manager, "Form" + name + "Handler"));
				typeof(Control).GetMethod("DestroyHandle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
			}
			form.Hide();
			form.MdiParent = null;
		}

		private void ShowTabPage(DocumentHolder document)
		{
			tabControl.TabPages.Add(document.GetAsTabPage());
			tabControl.SelectedIndex = tabControl.TabPages.Count - 1;
			if (_document == null)
				tabControl_SelectedIndexChanged(null, new EventArgs());
		}

		private void InsertSessionDocument(DocumentHolder document)
		{
			if (IsMdiContainer)
				ShowMdiForm(document);
			else
				ShowTabPage(document);

			_documentList.Add(document);
			document.Disposed += new EventHandler(MainForm_DocumentDisposed);
		}

		#region Event handlers
		private void MainForm_Load(object sender, EventArgs e)
		{
			OnSetDocument();
			OnStartup();
			RunUpdateWithDelay(true);

			if (Settings.ShowMissingRegInfo == true)
			{
				if (string.IsNullOrWhiteSpace(GetUserName()) || string.IsNullOrWhiteSpace(GetCompanyName()))
				{
					MissingRegInfo dlg = new MissingRegInfo();
					dlg.ShowDialog();
				}
			}

			//Set the size and position of the window 
			//when the application first starts.
			BringToFront();
			Left = Screen.PrimaryScreen.WorkingArea.X;
			Top = Screen.PrimaryScreen.WorkingArea.Y;
			Width = Screen.PrimaryScreen.WorkingArea.Width;
			Height = Screen.PrimaryScreen.WorkingArea.Height;
		}

		private void MainForm_Activated(object sender, EventArgs e)
		{
			_this.Activate();
			if (_startScreenAlreadyShown)
				return;
			_startScreenAlreadyShown = true;

			OnShowStartScreen();
		}

		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button == tbbNew)
			{
				OnNewSessionDocument();
			}
			else if (e.Button == tbbOpen)
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Opening session document requested");
				OnOpenSessionDocument(null);
			}
			else if (e.Button == tbbSave)
			{
				OnSaveSessionDocument();
			}
			else if (e.Button == tbbClose)
			{
				OnCloseSessionDocument();
			}
			else if (e.Button == tbbVerticalGrid)
			{
				OnShowVerticalGrid(e.Button.Pushed);
			}
			else if (e.Button == tbbReportView)
			{
				if (e.Button.Pushed)
					OnSetReportView();
				else
					OnSetStripChartView();
				ShowCurrentMeasures();
			}
		}

		private void mitVoltageGridLines_Click(object sender, EventArgs e)
		{
			OnShowHorizontalGrid(1, !mitVoltageGridLines.Checked);
		}

		private void mitTemperatureGridLines_Click(object sender, EventArgs e)
		{
			OnShowHorizontalGrid(2, !mitTemperatureGridLines.Checked);
		}

		private void mitHumidityGridLines_Click(object sender, EventArgs e)
		{
			OnShowHorizontalGrid(3, !mitHumidityGridLines.Checked);
		}

		private void cmiShowVoltageGridLines_Click(object sender, EventArgs e)
		{
			OnShowHorizontalGrid(1, !cmiShowVoltageGridLines.Checked);
		}

		private void cmiShowVerticalGridLines_Click(object sender, EventArgs e)
		{
			OnShowVerticalGrid(tbbVerticalGrid.Pushed = !cmiShowVerticalGridLines.Checked);
		}

		private void cmiIncreaseVoltageRange_Click(object sender, EventArgs e)
		{
			OnAmplifyDown(0);
		}

		private void cmiDecreaseVoltageRange_Click(object sender, EventArgs e)
		{
			OnAmplifyUp(0);
		}

		private void cmiMoveVoltageTraceDown_Click(object sender, EventArgs e)
		{
			OnYPosDown(0);
		}

		private void cmiMoveVoltageTraceUp_Click(object sender, EventArgs e)
		{
			OnYPosUp(0);
		}

		private void cmiVoltageAutoBalance_Click(object sender, EventArgs e)
		{
			OnFitMeterCentered(0);
		}

		private void cmiVoltageAutoMinMax_Click(object sender, EventArgs e)
		{
			OnFitMeter(0);
		}

		private void cmiIncreaseTimeScale_Click(object sender, EventArgs e)
		{
			OnSpeedDown();
		}

		private void cmiDecreaseTimeScale_Click(object sender, EventArgs e)
		{
			OnSpeedUp();
		}

		private void cmiTimeScaleAutoFit_Click(object sender, EventArgs e)
		{
			OnFitSpeed();
		}

		private void mitNew_Click(object sender, EventArgs e)
		{
			OnNewSessionDocument();
		}

		private void mitOpen_Click(object sender, EventArgs e)
		{
			OnOpenSessionDocument(null);
		}

		private void mitImport_Click(object sender, EventArgs e)
		{
			OnImportSessionDocument();
		}

		private void mitImportFromDevice_Click(object sender, EventArgs e)
		{
			OnImportFromDevice();
		}

		private void mitExport_Click(object sender, EventArgs e)
		{
			OnExportSessionDocument();
		}

		private void mitExportReport_Click(object sender, EventArgs e)
		{
			OnExportReport();
		}

		private void mitClose_Click(object sender, EventArgs e)
		{
			OnCloseSessionDocument();
		}

		private void mitSessionWizard_Click(object sender, EventArgs e)
		{
			OnShowSessionWizard();
		}

		private void mitSave_Click(object sender, EventArgs e)
		{
			OnSaveSessionDocument();
		}

		private void mitSaveAs_Click(object sender, EventArgs e)
		{
			OnSaveAsSessionDocument();
		}

		private void mitSaveAll_Click(object sender, EventArgs e)
		{
			OnSaveAllSessionDocuments();
		}

		private void mitPrintOptions_Click(object sender, EventArgs e)
		{
			OnPrintOptions();
		}

		private void mitPrint_Click(object sender, EventArgs e)
		{
			OnPrintReport();
		}

		private void mitExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void mitDeviceControl_Click(object sender, EventArgs e)
		{
			OnDeviceControl();
		}

		private void mitCurrentMeasures_Click(object sender, EventArgs e)
		{
			OnShowCurrentMeasures();
		}

		private void mitChartControl_Click(object sender, EventArgs e)
		{
			OnShowChartControl();
		}

		private void mitTrimming_Click(object sender, EventArgs e)
		{
			OnShowTrimDialog();
		}

		private void mitChargeAnalysis_Click(object sender, EventArgs e)
		{
			OnShowChargeAnalysisDialog();
		}

		private void mitDecayAnalysis_Click(object sender, EventArgs e)
		{
			OnShowDecayAnalysisDialog();
		}

		private void mitAdjustPeaks_Click(object sender, EventArgs e)
		{
			OnShowAdjustPeaksDialog();
		}

		private void mitStartData_Click(object sender, EventArgs e)
		{
			OnStartData();
		}

		private void mitRecordData_Click(object sender, EventArgs e)
		{
			OnRecordData();
		}

		private void mitPauseData_Click(object sender, EventArgs e)
		{
			OnPauseData();
		}

		private void mitStopData_Click(object sender, EventArgs e)
		{
			OnStopData();
		}

		private void mitVoltageAutoBalance_Click(object sender, EventArgs e)
		{
			OnFitMeterCentered(0);
		}

		private void mitTimeScaleAutoFit_Click(object sender, EventArgs e)
		{
			OnFitSpeed();
		}

		private void mitRemarks_Click(object sender, EventArgs e)
		{
			OnRemarks();
		}

		private void mitScaleFactors_Click(object sender, EventArgs e)
		{
			OnScaleFactors();
		}

		private void mitStripChartView_Click(object sender, EventArgs e)
		{
			OnSetStripChartView();
		}

		private void mitReportView_Click(object sender, EventArgs e)
		{
			OnSetReportView();
		}

		private void mitVoltageCustomLabels_Click(object sender, EventArgs e)
		{
			OnVoltageCustomLabels();
		}

		private void mitTemperatureCustomLabels_Click(object sender, EventArgs e)
		{
			OnTemperatureCustomLabels();
		}

		private void mitHumidityCustomLabels_Click(object sender, EventArgs e)
		{
			OnHumidityCustomLabels();
		}

		private void mitVoltageAnalysisLabels_Click(object sender, EventArgs e)
		{
			OnVoltageAnalysisLabels();
		}

		private void mitShowToolbar_Click(object sender, EventArgs e)
		{
			OnShowToolbar();
		}

		private void mitShowLeftPanel_Click(object sender, EventArgs e)
		{
			OnShowLeftPanel();
		}

		private void mitShowTestInformation_Click(object sender, EventArgs e)
		{
			OnShowTestInformation();
		}

		private void mitShowStartScreenAtStartup_Click(object sender, EventArgs e)
		{
			// Toggle the value
			mitShowStartScreenAtStartup.Checked = !mitShowStartScreenAtStartup.Checked;
			Settings.ShowStartScreen = mitShowStartScreenAtStartup.Checked;
		}

		private void mitAppearanceOptions_Click(object sender, EventArgs e)
		{
			OnAppearanceOptions();
		}

		private void mitTabbedDocuments_Click(object sender, EventArgs e)
		{
			IsMdiContainer = false;
		}

		private void mitMdiEnvironment_Click(object sender, EventArgs e)
		{
			IsMdiContainer = true;
		}

		private void mitArrangeIcons_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.ArrangeIcons);
		}

		private void mitCascade_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.Cascade);
		}

		private void mitTileHorizontal_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void mitTileVertical_Click(object sender, EventArgs e)
		{
			LayoutMdi(MdiLayout.TileVertical);
		}

		private void mitContentsAndIndex_Click(object sender, EventArgs e)
		{
			OnShowContentsAndIndex();
		}

		private void mitOperationsManual_Click(object sender, EventArgs e)
		{
			OnShowOperationsManual();
		}

		private void mitOnlineRegistration_Click(object sender, EventArgs e)
		{
			OnShowOnlineRegistration();
		}

		private void mitAbout_Click(object sender, EventArgs e)
		{
			OnShowAboutDialog();
		}

		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			_document = (tabControl.SelectedIndex >= 0) ?
				(DocumentHolder)tabControl.TabPages[tabControl.SelectedIndex].Controls[0] : null;
			OnSetDocument();
		}

		internal void MainForm_MdiChildActivate(object sender, EventArgs e)
		{
			_document = (ActiveMdiChild != null) ?
				(DocumentHolder)ActiveMdiChild.Controls[0] : null;
			OnSetDocument();
		}

		private void MainForm_DocumentDisposed(object sender, EventArgs e)
		{
			_documentList.Remove(sender);
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_beingClosed = false;

			foreach (DocumentHolder documentHolder in _documentList)
			{
				if (documentHolder.IsPlaying())
				{
					documentHolder.Activate();
					ReportError("Application cannot be closed because data is still being previewed, captured or replayed.");
					e.Cancel = true;
					return;
				}
			}

			e.Cancel = !OnSaveAllSessionDocuments();
		}

		private void OnClosing(object sender, FormClosedEventArgs e)
		{
			Settings.Save();
			RegionalManager.Instance.Save();
		}

		private void OnFahrenheitClick(object sender, EventArgs e)
		{
			RegionalManager.Instance.TermeratureScale = AlveTra.Polyglot.TermeratureScale.Fahrenheit;
			ImplementTemperatureScaleSetting();
		}

		private void OnCelsiusClick(object sender, EventArgs e)
		{
			RegionalManager.Instance.TermeratureScale = AlveTra.Polyglot.TermeratureScale.Celsius;
			ImplementTemperatureScaleSetting();
		}

		#endregion

		#region Static properties

		public static CurrentMeasures CurrentMeasures
		{
			get { return _currentMeasures; }
		}

		internal static DocumentHolder CurrentDocument
		{
			get { return _document; }
		}

		public static MainForm Form
		{
			get { return _this; }
		}

		public static ContextMenu ChartContextMenu
		{
			get { return _this.contextMenu; }
		}
		public static LoggerDataAdapter Logger
		{
			get { return _this.loggerDataAdapter; }
		}

		public static PropertyObject[] DefaultPropertyObjects
		{
			get { return _defaultPropertyObjects; }
		}

		public static GlobalProperties DefaultGlobalProperties
		{
			get { return _defaultGlobalProperties; }
		}

		public static MeterProperties DefaultVoltageProperties
		{
			get { return _defaultVoltageProperties; }
		}

		public static MeterProperties DefaultTemperatureProperties
		{
			get { return _defaultTemperatureProperties; }
		}

		public static MeterProperties DefaultHumidityProperties
		{
			get { return _defaultHumidityProperties; }
		}

		public static bool Start
		{
			get { return _this.mitStartData.Enabled; }
			set { _this.mitStartData.Enabled = ChartControlDialog.StartButton.Enabled = value; }
		}

		public static bool Record
		{
			get { return _this.mitRecordData.Enabled; }
			set { _this.mitRecordData.Enabled = ChartControlDialog.RecordButton.Enabled = value; }
		}

		public static bool Pause
		{
			get { return _this.mitPauseData.Enabled; }
			set { _this.mitPauseData.Enabled = ChartControlDialog.PauseButton.Enabled = value; }
		}

		public static bool Stop
		{
			get { return _this.mitStopData.Enabled; }
			set { _this.mitStopData.Enabled = ChartControlDialog.StopButton.Enabled = value; }
		}

		public static bool VoltageAutoBalance
		{
			get { return _this.mitVoltageAutoBalance.Enabled; }
			set { _this.mitVoltageAutoBalance.Enabled = value; }
		}

		public static bool FitSpeed
		{
			get { return _this.mitTimeScaleAutoFit.Enabled; }
			set { _this.mitTimeScaleAutoFit.Enabled = value; }
		}

		// The kept dialogs start each showing with no result, as .NET's ShowDialog does; Mono's keeps the last one,
		// which its close box and Close() then return.
		public static AnalysisLabelCollectionEditorForm AnalysisLabelEditorDialog
		{
			get
			{
				if (_analysisLabelEditorDialog == null)
					_analysisLabelEditorDialog = new AnalysisLabelCollectionEditorForm();
				_analysisLabelEditorDialog.DialogResult = DialogResult.None;
				return _analysisLabelEditorDialog;
			}
		}

		public static ChartControlForm ChartControlDialog
		{
			get
			{
				if (_chartControlDialog == null)
					_this.AddOwnedForm(_chartControlDialog = new ChartControlForm());
				return _chartControlDialog;
			}
		}

		public static CurrentMeasuresForm CurrentMeasuresDialog
		{
			get
			{
				if (_currentMeasuresDialog == null)
					_this.AddOwnedForm(_currentMeasuresDialog = new CurrentMeasuresForm());
				return _currentMeasuresDialog;
			}
		}

		public static DeviceControlForm DeviceControlDialog
		{
			get
			{
				if (_deviceControlDialog == null)
					_deviceControlDialog = new DeviceControlForm();
				return _deviceControlDialog;
			}
		}

		public static EditingControlForm EditingControlDialog
		{
			get
			{
				if (_editingControlDialog == null)
					_this.AddOwnedForm(_editingControlDialog = new EditingControlForm());
				return _editingControlDialog;
			}
		}

		public static ImportFromDeviceForm ImportFromDeviceDialog
		{
			get
			{
				if (_importFromDeviceDialog == null)
					_importFromDeviceDialog = new ImportFromDeviceForm();
				_importFromDeviceDialog.DialogResult = DialogResult.None;
				return _importFromDeviceDialog;
			}
		}

		public static ImportFromExcelForm ImportFromExcelDialog
		{
			get
			{
				if (_importFromExcelDialog == null)
					_importFromExcelDialog = new ImportFromExcelForm();
				_importFromExcelDialog.DialogResult = DialogResult.None;
				return _importFromExcelDialog;
			}
		}

		public static LabelCollectionEditorForm LabelEditorDialog
		{
			get
			{
				if (_labelEditorDialog == null)
					_labelEditorDialog = new LabelCollectionEditorForm();
				_labelEditorDialog.DialogResult = DialogResult.None;
				return _labelEditorDialog;
			}
		}

		public static PrintOptionsForm PrintOptionsDialog
		{
			get
			{
				if (_printOptionsDialog == null)
					_printOptionsDialog = new PrintOptionsForm();
				_printOptionsDialog.DialogResult = DialogResult.None;
				return _printOptionsDialog;
			}
		}

		public static PropertyEditorForm PropertyEditorDialog
		{
			get
			{
				if (_propertyEditorDialog == null)
					_propertyEditorDialog = new PropertyEditorForm();
				_propertyEditorDialog.DialogResult = DialogResult.None;
				return _propertyEditorDialog;
			}
		}

		public static RemarksForm RemarksDialog
		{
			get
			{
				if (_remarksDialog == null)
					_remarksDialog = new RemarksForm();
				_remarksDialog.DialogResult = DialogResult.None;
				return _remarksDialog;
			}
		}

		public static ScaleFactorForm ScaleFactorDialog
		{
			get
			{
				if (_scaleFactorDialog == null)
					_scaleFactorDialog = new ScaleFactorForm();
				_scaleFactorDialog.DialogResult = DialogResult.None;
				return _scaleFactorDialog;
			}
		}

		public static SessionWizardForm SessionWizardDialog
		{
			get
			{
				if (_sessionWizardDialog == null)
					_sessionWizardDialog = new SessionWizardForm();
				_sessionWizardDialog.LoadLanguageResources();
				_sessionWizardDialog.DialogResult = DialogResult.None;
				return _sessionWizardDialog;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Determine if mdi interface shall be used or not; opening an mdi interface shall close all the documents being opened
		/// </summary>
		public bool IsMdiContainer
		{
			get { return base.IsMdiContainer; }
			set
			{
				bool oldValue = base.IsMdiContainer;
				// Determine next state of interface...
				if (value != oldValue)
				{
					_documentList.Clear();
					_beingSwitched = true;
					if (!value)
					{
						// Closing the mdi interface; switch to tab windows
						foreach (Form documentParent in MdiChildren)
						{
							HideMdiForm(documentParent);
							_documentList.Add(documentParent.Controls[0]);
						}
						base.IsMdiContainer = false;
						tabControl.Visible = true;
						foreach (DocumentHolder document in _documentList)
							ShowTabPage(document);
					}
					else
					{
						// Opening the mdi interface; switch to mdi windows
						foreach (TabPage tabPage in tabControl.TabPages)
							_documentList.Add(tabPage.Controls[0]);
						// Mono moves the focus from a removed page to the tab control, which then
						// reads its old selected page; the focus leaves the pages first.
						tabControl.Focus();
						tabControl.TabPages.Clear();
						tabControl.Visible = false;
						base.IsMdiContainer = true;
						foreach (DocumentHolder document in _documentList)
							ShowMdiForm(document);
					}
					_beingSwitched = false;
					OnSetDocument();
					UpdateControlState();
				}
			}
		}
		#endregion

		#region Implementation
		delegate void UpdateDisplayHandler();

		internal bool BeingClosed { get { return _beingClosed; } }

		internal static string GetCompanyName()
		{
			string companyName = RegistryReader.GetString("CompanyName");
			if (string.IsNullOrWhiteSpace(companyName))
			{
				companyName = Settings.CompanyName;
				if (!string.IsNullOrWhiteSpace(companyName))
					RegistryReader.SetRegistryValue("CompanyName", companyName);
			}
			return companyName;
		}

		internal static string GetUserName()
		{
			string userName = RegistryReader.GetString("UserName");
			if (string.IsNullOrWhiteSpace(userName))
			{
				userName = Settings.UserName;
				if (!string.IsNullOrWhiteSpace(userName))
					RegistryReader.SetRegistryValue("UserName", userName);
			}
			return userName;
		}

		internal static void OnSetDocument()
		{
			if (!_beingSwitched)
			{
				if (!_this.InvokeRequired)
				{
					_this.statusControl.SetStatus(_document);
					_this.controllerHolder.SetController(_document);
					_this.testHeader.SetHeader(_document);
					_currentMeasures.Enabled = _this.controllerHolder.Enabled;
					_this.UpdateToolbarButtonState(_document);
					CurrentMeasuresDialog.CurrentMeasures.SetDocument(_document);
					_currentMeasures.SetDocument(_document);
					EditingControlDialog.SetDocument(_document);
					_this.UpdateControlState();
				}
				else
				{
					_this.BeginInvoke(_displayHandler);
				}
			}
		}

		internal static void OnStartup()
		{
			try
			{
				int appearanceScheme = Config.GetInteger (defaultAppearanceSchemeKey, NumberStyles.Integer, -1);
				if (appearanceScheme >= 0)
				{
					string config = Config.GetString (string.Format ("{0}.{1:D2}", appearanceBaseKey, appearanceScheme), null);
					if (config != null)
					{
						AppearanceReader.ReadConfiguration (config, _defaultPropertyObjects);

						if (RegionalManager.Instance.TermeratureScale == TermeratureScale.Fahrenheit)
						{
							_defaultGlobalProperties.TempAxesVisibility = TempAxesVisibility.Fahrenheit;
						}
						else
						{
							_defaultGlobalProperties.TempAxesVisibility = TempAxesVisibility.Celsius;
						}
					}
				}

				LoadLanguageMenu();

				ImplementTemperatureScaleSetting();

				_this.OfferInitialLanguageSelection();

				RegionalManager.Instance.LanguageSelected += SetLanguage;
				RegionalManager.Instance.SetLanguage();
			}
			catch (ConfigException ex)
			{
				ReportError(ex);
			}
		}

		private void OfferInitialLanguageSelection()
		{
			if (!RegionalManager.Instance.IsFirstLoad || RegionalManager.Instance.SupportedLanguages == null ||
				RegionalManager.Instance.SupportedLanguages.Count < 2)
			{
				return;
			}

			var dlg = new InitialRegionalSelector();
			dlg.ShowDialog();

			foreach (MenuItem item in this.mitLanguages.MenuItems)
			{
				if (item.Tag != null)
				{
					item.Checked = item.Tag.Equals(RegionalManager.Instance.SelectedLanguage);
				}
			}

			ImplementTemperatureScaleSetting();
		}

		internal static void OnShowStartScreen()
		{
			try
			{
				string[] args = System.Environment.GetCommandLineArgs();
				if (args.Length > 1)
				{
					for (int i = 1, n = args.Length; i < n; i++)
						OnOpenSessionDocument(args[i]);
				}
				else if (Settings.ShowStartScreen)
				{
					var dlg = new StartScreenForm();
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						switch (dlg.UserChoice)
						{
						case SessionAction.StartNewSession:
							OnNewSessionDocument();
							break;
						case SessionAction.LoadSavedSession:
							OnOpenSessionDocument(null);
							break;
						case SessionAction.ImportFromDevice:
							OnImportFromDevice();
							break;
						case SessionAction.StartSessionWizard:
							OnShowSessionWizard();
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				_this.mitShowStartScreenAtStartup.Checked = Settings.ShowStartScreen;
			}
		}

		internal static void OnNewSessionDocument()
		{
			try
			{
				_this.InsertSessionDocument(new DocumentHolder(ref _newDocumentNumber));
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnOpenSessionDocument(string fileName)
		{
			try
			{
				if (String.IsNullOrEmpty(fileName))
				{
					_this.openFileDialog.FileName = String.Empty;
					if (_this.openFileDialog.ShowDialog() != DialogResult.OK)
						return;
					fileName = _this.openFileDialog.FileName;

					Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Selected file: {0}", fileName);
				}
				foreach (DocumentHolder documentHolder in _documentList)
				{
					if (documentHolder.FileName == fileName)
					{
						// Document is already open; simply activate it
						documentHolder.Activate();
						return;
					}
				}
				_this.InsertSessionDocument(new DocumentHolder(fileName));
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnImportSessionDocument()
		{
			_this.importFileDialog.FileName = String.Empty;
			if (_this.importFileDialog.ShowDialog() != DialogResult.OK)
				return;
			string fileName = _this.importFileDialog.FileName;
			switch (_this.importFileDialog.FilterIndex)
			{
				case 1:
					// Excel files
					try
					{
						ImportFromExcelDialog.FileName = fileName;
						if (ImportFromExcelDialog.ShowDialog() == DialogResult.OK)
								_this.InsertSessionDocument(new DocumentHolder(ImportFromExcelDialog.ImportData,
								                                               ref _importedDocumentNumber));
					}
					catch (System.Runtime.InteropServices.COMException cex)
					{
						ReportError(cex);
					}
					catch (NullReferenceException ne)
					{
						ReportError("Excel version not supported");
						ReportError(ne);
					}
					break;
				case 2:
					// XML files
					try
					{
						_this.InsertSessionDocument(new DocumentHolder(fileName, ref _importedDocumentNumber));
					}
					catch (XmlException xe)
					{
						ReportError(xe.Message);
					}
					break;
			}
		}

		internal static void OnImportFromDevice()
		{
			try
			{
				if (ImportFromDeviceDialog.ShowDialog() == DialogResult.OK)
				{
					foreach (DataSet documentDataSet in ImportFromDeviceDialog.Documents)
						_this.InsertSessionDocument(new DocumentHolder(documentDataSet, ref _offloadedDocumentNumber));
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnCloseSessionDocument()
		{
			try
			{
				DocumentHolder document = _document;
				if (_this.IsMdiContainer)
					((Form)document.Parent).Close();
				else if (document.CanClose())
				{
					_this.tabControl.TabPages.Remove((TabPage)document.Parent);
					// Mono's TabControl keeps the index of a removed selected page (but the last), shows
					// no page and raises no SelectedIndexChanged; the first page is selected, as .NET's
					// TabControl does.
					if (_document == document)
					{
						_this.tabControl.SelectedIndex = -1;
						_this.tabControl.SelectedIndex = 0;
					}
					document.Dispose();
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static bool OnSaveSessionDocument()
		{
			bool saved = false;
			try
			{
				string fileName = _document.FileName;
				if (fileName == null || fileName == String.Empty)
				{
					_this.saveFileDialog.FileName = _document.FileName;
					if (_this.saveFileDialog.ShowDialog() != DialogResult.OK)
						return false;
					fileName = _this.saveFileDialog.FileName;
				}
				_document.Save(fileName);
				_this.UpdateControlState();
				saved = true;
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			return saved;
		}

		internal static bool OnSaveAsSessionDocument()
		{
			bool saved = false;
			try
			{
				_this.saveFileDialog.FileName = _document.FileName;
				if (_this.saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					_document.Save(_this.saveFileDialog.FileName);
					_this.UpdateControlState();
					saved = true;
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			return saved;
		}

		internal static bool OnSaveAllSessionDocuments()
		{
			SaveForm dlg = null;
			bool result = true;
			try
			{
				// Add all modified sessions to the dialog
				foreach (DocumentHolder document in _documentList)
				{
					// unmodified documents will be skipped here:
					if (document.Modified)
					{
						// Lazzy create dialog
						if (dlg == null)
							dlg = new SaveForm();
						dlg.Documents.Add(document, CheckState.Checked);
					}
				}
				if (dlg != null)
				{
					DialogResult dialogResult = dlg.ShowDialog();
					// Save all checked documents, unchecked modified documents, or no documents, depending on user choice
					if (dialogResult == DialogResult.Yes)
					{
						foreach (DocumentHolder selectedDocument in dlg.SelectedDocuments)
						{
							string fileName = selectedDocument.FileName;
							if (fileName == null || fileName == String.Empty)
							{
								_this.saveFileDialog.FileName = String.Empty;
								if (_this.saveFileDialog.ShowDialog() == DialogResult.OK)
								{
									selectedDocument.Save(_this.saveFileDialog.FileName);
								}
								else
								{
									result = false;
									break;
								}
							}
							else
							{
								selectedDocument.Save(fileName);
							}
						}
					}
					else
						result = (dialogResult == DialogResult.No);
					_this.UpdateControlState();
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
				result = false;
			}
			return result;
		}

		internal static void OnExportSessionDocument()
		{
			_this.exportFileDialog.FileName = String.Empty;
			if (_this.exportFileDialog.ShowDialog() != DialogResult.OK)
				return;
			string fileName = _this.exportFileDialog.FileName;
			switch (_this.exportFileDialog.FilterIndex)
			{
			case 1:
				// Excel files
				try
				{
					_document.ExportToExcelFile(_this.exportFileDialog.FileName);
				}
				catch (Exception ex)
				{
					ReportError(ex);
				}
				break;
			case 2:
				// XML files
				try
				{
					_document.ExportToXmlFile(_this.exportFileDialog.FileName);
				}
				catch (Exception ex)
				{
					ReportError(ex);
				}
				break;
			}
		}

		internal static void OnDeviceControl()
		{
			try
			{
				DeviceControlDialog.ShowDialog();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowCurrentMeasures()
		{
			CurrentMeasuresDialog.Show();
		}

		internal static void OnShowChartControl()
		{
			ChartControlDialog.Show();
		}

		internal static void OnSpeedDown()
		{
			try
			{
				_document.DecreaseSpeed();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnSpeedUp()
		{
			try
			{
				_document.IncreaseSpeed();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnYPosDown(int index)
		{
			try
			{
				_document.DecreaseYPos(index);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnYPosUp(int index)
		{
			try
			{
				_document.IncreaseYPos(index);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnAmplifyDown(int index)
		{
			try
			{
				_document.DecreaseYFactor(index);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnAmplifyUp(int index)
		{
			try
			{
				_document.IncreaseYFactor(index);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnFitMeterCentered(int index)
		{
			try
			{
				_document.FitMeterCentered(index);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnFitMeter(int index)
		{
			try
			{
				_document.FitMeter(index);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnFitSpeed()
		{
			try
			{
				_document.FitSpeed();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnScaleFactors()
		{
			try
			{
				_document.ScaleFactors();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowVoltage(bool show)
		{
			try
			{
				_document.ShowVoltage(show);
				_this.UpdateToolbarButtonState(_document);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowTemperature(bool show)
		{
			try
			{
				_document.ShowTemperature(show);
				_this.UpdateToolbarButtonState(_document);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowHumidity(bool show)
		{
			try
			{
				_document.ShowHumidity(show);
				_this.UpdateToolbarButtonState(_document);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowVerticalGrid(bool show)
		{
			try
			{
				_document.ShowVerticalGrid(show);
				_this.cmiShowVerticalGridLines.Checked = show;
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowHorizontalGrid(int index, bool show)
		{
			try
			{
				_document.ShowHorizontalGrid(index, show);
				switch (index)
				{
				case 1:
					_this.mitVoltageGridLines.Checked = show;
					_this.cmiShowVoltageGridLines.Checked = show;
					break;
				case 2:
					_this.mitTemperatureGridLines.Checked = show;
					break;
				case 3:
					_this.mitHumidityGridLines.Checked = show;
					break;
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowSessionWizard()
		{
			try
			{
				// Deliver current session to the wizard
				SessionWizardDialog.Document = _document;
				if (SessionWizardDialog.ShowDialog() == DialogResult.OK)
				{
					if (SessionWizardDialog.Document == null)
					{
						// Create a new Document
						DocumentHolder documentHolder = new DocumentHolder(ref _newDocumentNumber);
						SessionWizardDialog.SetupDocument(documentHolder);
						_this.InsertSessionDocument(documentHolder);
					}
					else
					{
						SessionWizardDialog.SetupDocument(_document);
						_document.RefreshReport();
					}

					if (_document.Status != DocumentStatus.Incomplete)
						return;

					var collection = _document.StripChartViewer.LeftAxes[0].Labels;
					((CollectionBase)collection).Clear();

					switch (_document.Type)
					{
					case DocumentType.Decay:
						int percentUp = Math.Min(Config.GetPositiveInt(voltageMarginPercentageKey, NumberStyles.Integer, 20), 100);
						float yRange = (1f + percentUp / 100f) * _document.ResetVoltage;
						_document.FitMeterCentered(0, 16, 16, yRange);
						AxisLabel label = null;
						float cutoffLabelTag = _document.CutoffVoltage;
						float resetLabelTag = _document.ResetVoltage;

						label = new AxisLabel(LabelType.Tracking, -resetLabelTag);
						label.CustomId = (int)AnalysisLabel.LowResetLevel;
						label.ForeColor = DefaultGlobalProperties.LowPointsLabelColor;
						label.LineColor = DefaultGlobalProperties.LowPointsLineColor;
						collection.Add(label);
						label = new AxisLabel(LabelType.Tracking, -cutoffLabelTag);
						label.CustomId = (int)AnalysisLabel.LowCutoffLevel;
						label.ForeColor = DefaultGlobalProperties.LowPointsLabelColor;
						label.LineColor = DefaultGlobalProperties.LowPointsLineColor;
						collection.Add(label);
						label = new AxisLabel(LabelType.Tracking, resetLabelTag);
						label.CustomId = (int)AnalysisLabel.HighResetLevel;
						label.ForeColor = DefaultGlobalProperties.HighPointsLabelColor;
						label.LineColor = DefaultGlobalProperties.HighPointsLineColor;
						collection.Add(label);
						label = new AxisLabel(LabelType.Tracking, cutoffLabelTag);
						label.CustomId = (int)AnalysisLabel.HighCutoffLevel;
						label.ForeColor = DefaultGlobalProperties.HighPointsLabelColor;
						label.LineColor = DefaultGlobalProperties.HighPointsLineColor;
						collection.Add(label);
						break;
					case DocumentType.VoltageGen:
						collection.Add(new AxisLabel(LabelType.Static, 0));
						int initialVoltageLabelTag = Config.GetPositiveInt(voltageGenIntialVoltageKey, NumberStyles.Integer, 0);
						if (initialVoltageLabelTag > 0)
						{
							int percentUp2 = Math.Min(Config.GetPositiveInt(voltageMarginPercentageKey, NumberStyles.Integer, 20), 100);
							float yRange2 = (1f + percentUp2 / 100f) * initialVoltageLabelTag;
							_document.FitMeterCentered(0, 16, 16, yRange2);
							AxisLabel label2 = null;
							label2 = new AxisLabel(LabelType.Static, -initialVoltageLabelTag);
							label2.ForeColor = DefaultGlobalProperties.InitialVoltageLabelColor;
							label2.LineColor = DefaultGlobalProperties.InitialVoltageLineColor;
							collection.Add(label2);
							label2 = new AxisLabel(LabelType.Static, initialVoltageLabelTag);
							label2.ForeColor = DefaultGlobalProperties.InitialVoltageLabelColor;
							label2.LineColor = DefaultGlobalProperties.InitialVoltageLineColor;
							collection.Add(label2);
						}
						break;
					default:
						collection.Add(new AxisLabel(LabelType.Static, 0));
						break;
					}
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnRemarks()
		{
			try
			{
				RemarksDialog.Remarks = _document.Remarks;
				if (RemarksDialog.ShowDialog() == DialogResult.OK)
				{
					_document.Remarks = RemarksDialog.Remarks;
					_document.RefreshReport();
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnExportReport()
		{
			try
			{
				_document.ExportReport();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnPrintOptions()
		{
			try
			{
				_document.PrintOptions();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnPrintReport()
		{
			try
			{
				_document.PrintReport();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnDisplayReport(int index)
		{
			try
			{
				_document.DisplayReport(index);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnStartData()
		{
			try
			{
				_document.StartData();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnRecordData()
		{
			try
			{
				_document.RecordData();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnPauseData()
		{
			try
			{
				_document.PauseData();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnStopData()
		{
			try
			{
				Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "MainForm.OnStopData. About to send stop data request");
				_document.StopData();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowTrimDialog()
		{
			EditingControlDialog.Show((int)EditFunction.Trimming);
		}

		internal static void OnStartTrim(bool trimLeft)
		{
			try
			{
				_document.StartTrim(trimLeft);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnTrimAction(bool cancel, bool trimLeft, float offset)
		{
			try
			{
				_document.TrimAction(cancel, trimLeft, offset);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnUndoTrim(bool trimLeft)
		{
			try
			{
				_document.UndoTrim(trimLeft);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnShowChargeAnalysisDialog()
		{
			EditingControlDialog.Show((int)EditFunction.ChargeAnalysis);
		}

		internal static void OnChargeAnalysis(ExtremumCollection extrema)
		{
			try
			{
				_document.ChargeAnalysis(extrema);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnUndoChargeAnalysis()
		{
			try
			{
				_document.UndoChargeAnalysis();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnShowDecayAnalysisDialog()
		{
			EditingControlDialog.Show((int)EditFunction.DecayAnalysis);
		}

		internal static void OnDecayAnalysis(ExtremumCollection extrema)
		{
			try
			{
				_document.DecayAnalysis(extrema);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnUndoDecayAnalysis()
		{
			try
			{
				_document.UndoDecayAnalysis();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnShowAdjustPeaksDialog()
		{
			EditingControlDialog.Show((int)EditFunction.AdjustPoints);
		}

		internal static void OnAddPeak(bool isMaximum)
		{
			try
			{
				_document.AddPeak(isMaximum);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnRemovePeak()
		{
			try
			{
				_document.RemovePeak();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnPeakAction(bool cancel, int index)
		{
			try
			{
				_document.PeakAction(cancel, index);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnUnrelease()
		{
			try
			{
				_document.Unrelease();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnRelease()
		{
			try
			{
				_document.Release();
				_document.RefreshReport();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnSetStripChartView()
		{
			try
			{
				_document.SetViewer(ViewerType.StripChartView);
				_this.tbbReportView.Pushed = false;
				ShowCurrentMeasures();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnSetReportView()
		{
			try
			{
				_document.SetViewer(ViewerType.ReportView);
				_document.RefreshReport();
				_this.tbbReportView.Pushed = true;
				ShowCurrentMeasures();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
			finally
			{
				OnSetDocument();
			}
		}

		internal static void OnVoltageCustomLabels()
		{
			_document.EditAxisLabels(AxisLocation.Left, 0,
				"Voltage", DefaultVoltageProperties);
		}

		internal static void OnTemperatureCustomLabels()
		{
			_document.EditAxisLabels(AxisLocation.Right, 0,
				"Temperature", DefaultTemperatureProperties);
		}

		internal static void OnHumidityCustomLabels()
		{
			_document.EditAxisLabels(AxisLocation.Left, 1,
				"Humidity", DefaultHumidityProperties);
		}

		internal static void OnVoltageAnalysisLabels()
		{
			_document.EditAnalysisLabels(DefaultGlobalProperties);
		}

		internal static void OnShowToolbar()
		{
			_this.toolBar.Visible = (_this.mitShowToolbar.Checked = !_this.mitShowToolbar.Checked);
		}

		internal static void OnShowLeftPanel()
		{
			bool showLeftPanel = (_this.mitShowLeftPanel.Checked = !_this.mitShowLeftPanel.Checked);
			_this.pnlController.Visible = _this.pnlRightMargin.Visible = showLeftPanel;
		}

		internal static void OnShowTestInformation()
		{
			_this.pnlFooter.Visible = (_this.mitShowTestInformation.Checked = !_this.mitShowTestInformation.Checked);
		}

		internal static void OnAppearanceOptions()
		{
			PropertyEditorDialog.SelectedScheme = -1;
			PropertyEditorDialog.PropertyObjects = _document.StripChartViewer.AppearanceSettings;
			PropertyEditorDialog.Document = _document;

			int appearanceBefore = PropertyEditorDialog.SelectedScheme;
			if (PropertyEditorDialog.ShowDialog() == DialogResult.OK)
			{
				for (int i = 0; i < 4; i++)
					_document.StripChartViewer.AppearanceSettings[i].CopyFrom(PropertyEditorDialog.PropertyObjects[i]);
				_document.UpdateChartAppearance(appearanceBefore != PropertyEditorDialog.SelectedScheme);
				_this.UpdateToolbarButtonState(_document);
				_document.RefreshReport();
			}
		}
		
		internal static void OnShowContentsAndIndex()
		{
			try
			{
				string handleFileName = ConfigurationManager.AppSettings["HelpIndex"];
				Process.Start(handleFileName);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowOperationsManual()
		{
			try
			{
				string handleFileName = ConfigurationManager.AppSettings["OpManual"];
				Process.Start(handleFileName);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowOnlineRegistration()
		{
			try
			{
				// Use online
				string handleFileName = String.Format("http://www.registration.example/support/product-registration.asp?user={0}&company={1}&serial={2}",
					Uri.EscapeDataString(RegistryReader.GetString("UserName") ?? string.Empty), 
					Uri.EscapeDataString(RegistryReader.GetString("CompanyName") ?? string.Empty),
					Uri.EscapeDataString(RegistryReader.GetString("SerialNumber") ?? string.Empty));
				Process.Start(handleFileName);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		internal static void OnShowAboutDialog()
		{
			AboutForm aboutForm = new AboutForm();
			aboutForm.ShowDialog();
			if (aboutForm.CheckForUpgrade)
				_this.RunUpdateWithDelay(false);
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_CLOSE = 0x0010;

			if (m.Msg == WM_CLOSE)
				_beingClosed = true;

			base.WndProc (ref m);
		}

		public static void ReportError(string msg)
		{
			MessageBox.Show(_this, msg, AutoAnalysis.ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
			Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, msg);
		}

		public static void ReportError(Exception ex)
		{
			Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
			ReportError(ex.Message);
		}

		private static void ShowCurrentMeasures()
		{
			if (_this.tbbReportView.Pushed)
			{
				if (_this._currentMeasuresHolder.Visible)
				{
					_this._currentMeasuresHolder.Visible = false;
					_this.controllerHolder.Top -= _this._currentMeasuresHolder.Height;
				}
			}
			else
			{
				if (!_this._currentMeasuresHolder.Visible)
				{
					_this._currentMeasuresHolder.Visible = true;
					_this.controllerHolder.Top += _this._currentMeasuresHolder.Height;
				}
			}
		}

		/// <summary>
		/// Provide a way to save values to the config file.
		/// </summary>
		/// <param name="optionKey">The key</param>
		/// <param name="optionValue">The value</param>
		public static void SaveOption(string optionKey, string optionValue)
		{
			string configFile = Application.ExecutablePath + ".config";
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(configFile);

			XmlNode node = xmlDoc.SelectSingleNode(appSettingsBaseKey);

			// The key must look something like this... 
			// <add key="OptionKey" value="OptionValue" />
			XmlElement elem = (XmlElement) node.SelectSingleNode(String.Format("//add[@key='{0}']", optionKey));
			if (elem == null)
			{
				elem = xmlDoc.CreateElement("add");
				elem.SetAttribute("key", optionKey);
				elem.SetAttribute("value", optionValue);
				node.AppendChild(elem);
			}
			else
			{
				elem.SetAttribute("value", optionValue);
			}
			xmlDoc.Save(configFile);
		}
		#endregion
	}
}
