namespace Cad.CyCore.Text
{
	using Cad.CyGUI.Drawing;

	/// <summary>
	/// Simple implementation of a base argument type for 'CoreTextVariable'.
	/// </summary>
	public class CoreTextVariableArgs : TextVariableArgs
	{
		/// <summary>
		/// Store the working document.
		/// </summary>
		private Document document;

		/// <summary>
		/// Store the working view.
		/// </summary>
		private IView view;

		/// <summary>
		/// Initialize a new instance of the <see cref="CoreTextVariableArgs"/> class.
		/// </summary>
		public CoreTextVariableArgs()
		{
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="CoreTextVariableArgs"/> class.
		/// </summary>
		/// <param name="document">
		/// The <see cref="Document"/> to use as base class.
		/// </param>
		/// <param name="view">
		/// The <see cref="IView"/> to use as base class.
		/// </param>
		public CoreTextVariableArgs(Document document, IView view)
		{
			// Both values may be null; CoreTextVariable checks each before use and falls back to
			// the base value.
			this.document = document;
			this.view = view;
		}

		/// <summary>
		/// Gets the <see cref="Document"/> used within the specific arg class.
		/// </summary>
		public Document Document
		{
			// May be null when the parameterless constructor was used.
			get { return this.document; }
		}

		/// <summary>
		/// Gets the <see cref="IView"/> used within the specific arg class.
		/// </summary>
		public IView View
		{
			// May be null; view placeholders then resolve through the base class.
			get { return this.view; }
		}
	}
}
