namespace AlveTra.AutoAnalysis.StartScreen
{
	/// <summary>
	/// The choice made on the start screen.
	/// </summary>
	public enum SessionAction
	{
		Close,
		StartNewSession,
		LoadSavedSession,
		ImportFromDevice,
		StartSessionWizard
	}
}
