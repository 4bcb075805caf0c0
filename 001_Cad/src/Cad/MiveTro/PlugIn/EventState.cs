namespace Cad.MiveTro.PlugIn
{
	/// <summary>
	/// Case IDs passed to Tool.OnPropertiesChanged to tell why a tool is notified.
	/// </summary>
	internal static class EventState
	{
		/// <summary>
		/// Properties were changed in a dialog opened from outside the tool.
		/// </summary>
		public const int PropertyChanged = 1;
	}
}
