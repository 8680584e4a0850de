namespace AlveTra.AutoAnalysis
{
	/// <summary>
	/// The view a document shows.
	/// </summary>
	public enum ViewerType
	{
		None,
		StripChartView,
		ReportView
	}

	/// <summary>
	/// A document's status, stored in its TestHeader row; the first four are LoggerDataAdapter's
	/// status constants.
	/// </summary>
	public enum DocumentStatus : short
	{
		Incomplete = 0,
		Edited = 1,
		Analyzed = 2,
		Processed = 3,
		Preview
	}

	/// <summary>
	/// A document's test type, stored in its TestHeader row as LoggerDataAdapter's test type
	/// constants.
	/// </summary>
	public enum DocumentType : short
	{
		General = 0,
		VoltageGen = 1,
		Decay = 2,
		// No analysis type: a general test.
		None = General
	}

	/// <summary>
	/// What a document is doing now.
	/// </summary>
	public enum ProcessingStatus
	{
		None,
		Preview,
		Record,
		Play,
		Pause,
		TrimLeft,
		TrimRight,
		AddMax,
		AddMin,
		Remove
	}

	/// <summary>
	/// The voltage meter a scale factor is set for.
	/// </summary>
	public enum VoltageMeterType
	{
		Device1,
		Device2,
		Other
	}

	/// <summary>
	/// The editing dialog's tab pages, in their order.
	/// </summary>
	public enum EditFunction
	{
		Trimming,
		ChargeAnalysis,
		DecayAnalysis,
		AdjustPoints
	}

	/// <summary>
	/// Custom ids of the voltage axis' analysis labels: 0 to 2 low, 3 to 5 high.
	/// </summary>
	public enum AnalysisLabel
	{
		LowResetLevel = 0,
		LowCutoffLevel = 1,
		HighResetLevel = 3,
		HighCutoffLevel = 4
	}

	/// <summary>
	/// Indexes of the strip chart's series.
	/// </summary>
	public enum DataIndex
	{
		CaptureVoltage,
		CaptureTemperature,
		CaptureHumidity,
		VoltageHighPoints,
		VoltageLowPoints,
		PreviewVoltage,
		PreviewTemperature,
		PreviewHumidity
	}

	/// <summary>
	/// Event ids of the program's trace messages.
	/// </summary>
	public enum TraceMsg
	{
		Information
	}

	/// <summary>
	/// Indexes of the appearance property objects; a meter's value is its meter type in the data.
	/// </summary>
	public enum MeterType
	{
		Global = 0,
		Voltage = 1,
		Temperature = 2,
		Humidity = 3
	}
}
