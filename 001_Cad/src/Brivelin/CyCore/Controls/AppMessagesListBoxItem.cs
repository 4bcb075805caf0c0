namespace Brivelin.CyCore.Controls
{
	#region Using directives

	using Brivelin.CyCore.Resources;

	#endregion Using directives

	///-------------------------------------------------------------------------------------------------
	/// <summary>Encapsulates an application messages list box item.</summary>
	///-------------------------------------------------------------------------------------------------
	public class AppMessagesListBoxItem
	{
		#region Fields

		/// <summary>The identifier.</summary>
		private readonly string identifier;

		/// <summary>true to state.</summary>
		private bool state;

		#endregion Fields

		#region Constructors

		///---------------------------------------------------------------------------------------------
		/// <summary>Constructor.</summary>
		/// <param name="identifier">The identifier.</param>
		/// <param name="state">     true to state.</param>
		///---------------------------------------------------------------------------------------------
		public AppMessagesListBoxItem(string identifier, bool state)
		{
			// Fixed for the item's lifetime and used as the lookup key in ToString.
			this.identifier = identifier;
			this.state = state;
		} // AppMessagesListBoxItem

		#endregion Constructors

		#region Public overwritten methods

		///---------------------------------------------------------------------------------------------
		/// <summary>Returns a string that represents the current object.</summary>
		/// <returns>A string that represents the current object.</returns>
		///---------------------------------------------------------------------------------------------
		public override string ToString()
		{
			string message;
			// Looked up on every call, so the text follows the current message table. Falls back
			// to the raw identifier when no entry exists.
			return Application.AppMessages.TryGetValue(identifier, out message) ? message : identifier;
		} // ToString

		#endregion Public overwritten methods

		#region Public properties

		///---------------------------------------------------------------------------------------------
		/// <summary>Gets the identifier.</summary>
		/// <value>The identifier.</value>
		///---------------------------------------------------------------------------------------------
		public string Identifier => identifier;

		///---------------------------------------------------------------------------------------------
		/// <summary>Gets or sets the state.</summary>
		/// <value>true if state, false if not.</value>
		///---------------------------------------------------------------------------------------------
		public bool State
		{
			get => state;
			// A plain field: setting it does not refresh any list box showing the item.
			set => state = value;
		} // State

		#endregion Public properties
	} // class AppMessagesListBoxItem
} // namespace Brivelin.CyCore.Controls
