using System.Windows.Forms;

namespace Cad.CyCore.Text
{
	using Cad.CyCore.Collections;
	using Cad.CyCore.Cursors;
	using Cad.CyCore.Tools;
	using Cad.CyMath;
	using Cad.CyUtil.Windows.Forms;
	using Cad.CyCore.Resources;

	/// <summary>
	/// Implements a tool for drawing text objects.
	/// </summary>
	public class TextTool : ToolOnePoint
	{
		/// <summary>
		/// Text properties.
		/// </summary>
		private readonly TextProperties textProps;

		/// <summary>
		/// Store the clicked position.
		/// </summary>
		private Vector3 textPos;

		/// <summary>
		/// Set if we have an immediate sizing?
		/// When 'true', no dialog will appear!
		/// </summary>
		private bool immediate;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextTool"/> class.
		/// </summary>
		/// <param name="doc">Document where things should happen.</param>
		/// <param name="foil">Foil where things should happen.</param>
		/// <param name="undoText">Undo text.</param>
		/// <param name="cursor">The tool cursor.</param>
		/// <param name="exclusiveMode">The 'ExclusiveMode' the tool wants.</param>
		/// <param name="textProps">The 'TextProperties' to use.</param>
		public TextTool(
			Document doc,
			BFoil foil,
			string undoText,
			Cursor cursor,
			ExclusiveMode exclusiveMode,
			TextProperties textProps = null)
			: base(doc, foil, undoText, cursor, exclusiveMode)
		{
			// Text can be placed at any clicked point, not only on the working plane.
			this.restrictToWorkingPlane = false;

			// Use generic setup functions
			if (textProps == null)
			{
				// Set up local special instance of text properties
				this.textProps = (TextProperties)Application.BaseProps.FindBaseProperties(typeof(BText), 0);
				// Falls back to a fresh default instance when no shared settings are registered,
				// so the tool always has properties.
				if (this.textProps == null)
				{
					// Changes to this fallback are not stored in the shared settings.
					this.textProps = new TextProperties(typeof(BText), 0);
				}

				// Set cursor type
				this.cursor = new CursorStandard(this, CursorStandard.CursorType.CrossWire);
			}
			else
			{
				// We need to store the given props
				this.textProps = textProps;

				// Yes, we use direct setup
				this.immediate = true;

				// Set cursor type
				this.cursor = new CursorText(this);
			} // if
		}

		/// <summary>
		/// Returns a collection of properties to edit.
		/// </summary>
		public override BasePropertiesCollList Properties
		{
			get
			{
				// Store pointer to all relevant instances
				BasePropertiesCollList result = new BasePropertiesCollList();
				// The tool's own properties are the only thing it offers for editing.
				result.Add(this.textProps);
				return result;
			}
		}

		/// <summary>
		/// Transfers the indicated point to the tool.
		/// </summary>
		/// <param name="point">Point which should be given to the tool.</param>
		/// <returns>'Done' if the tool wants to end, 'GoOn' if the tool wants to
		/// be invoked again or 'RejectInput' if the tool does not accept the
		/// given inputs.</returns>
		protected override Result TransferPoint(Vector3 point)
		{
			// Check if we took a valid point
			if (base.TransferPoint(point) == Result.Done)
			{
				// Store the point
				this.textPos = new Vector3(this.currentPoint);

				// Check mode
				if (((Control.ModifierKeys & Keys.Control) != 0) || (this.immediate == true))
				{
					// Create text objects
					if ((this.textProps.Text != null) && (this.textProps.Text.Length > 0))
					{
						// An empty text creates nothing, and the tool still goes on or ends as
						// below.
						this.CreateTextObject();
					} // if
				}
				else
				{
					// Setup text layout
					if (this.textProps.ShowDialog(Application.MDIWindow) == DialogResult.OK)
					{
						if ((this.textProps.Text != null) && (this.textProps.Text.Length > 0))
						{
							// The dialog may have changed the font settings, so the font is
							// rebuilt before the object uses it.
							this.textProps.CreateFontObject();
							this.CreateTextObject();
						} // if
					} // if
				} // if
			} // if

			// End the tool in immediate mode; otherwise continue
			return this.immediate ? Result.Done : Result.GoOn;
		}

		/// <summary>
		/// Informs the tool that the properties were changed.
		/// </summary>
		/// <param name="caseID">The reason of the notification.</param>
		/// <param name="e">User-defined information.</param>
		public override void OnPropertiesChanged(int caseID, DialogEventArgs e)
		{
			// Recreate the font when the dialog was confirmed
			if (e.DialogResult == DialogResult.OK)
			{
				// Only on OK; a cancelled dialog leaves the font as it was.
				this.textProps.CreateFontObject();
			} // if
		}

		/// <summary>
		/// Gets or sets the position for text creation.
		/// </summary>
		public Vector3 TextPos
		{
			get
			{
				return this.textPos;
			}
			set
			{
				this.textPos = value;
			}
		}

		/// <summary>
		/// Creates and adds a new 'BText' object.
		/// </summary>
		private void CreateTextObject()
		{
			// Create the 'BText' object
			bool prefVS = this.currentViewMap.ViewMan.PrefersViewSpecific;
			// The shared textProps is handed in; any copying is left to BText.
			BText newText = new BText(this.document, this.currentViewMap.View, prefVS, this.textPos, this.textProps, false);

			// Pass to the managers
			if (newText.IsViewSpecific)
			{
				// Add only the current view specific pair to the document
				this.document.InsertExclusively(newText, this.currentViewMap, this.undoText);
			}
			else
			{
				// Add all view pairs with selected view type to the document
				this.document.Insert(newText, this.foil, this.undoText);
			} // if
		}

		/// <summary>
		/// Called when the 'TextTool' needs to initialize and is working like a command.
		/// </summary>
		/// <param name="activeView">
		/// Active view at sending moment. This defines also the active document.
		/// </param>
		public static void OnTextHow1Click(IView activeView)
		{
			// Initialize the tool and set it on the stack
			if ((activeView != null) && activeView.IsGraphicView && (activeView.Document != null))
			{
				// Yes, we want to add to the document
				TextTool tool = new TextTool(
					activeView.Document,
					activeView.ActiveFoil,
					ResourceHelper.GetString("strText"),
					null,
					Tool.ExclusiveMode.Exclusive);
				// The tool is pushed on the document's tool stack so it receives the next clicks.
				activeView.Document.ToolStack.Push(tool, true);
			}
		}

		/// <summary>
		/// Opens the text properties dialog.
		/// </summary>
		/// <param name="activeView">Active view.</param>
		public static void OnTextRightClick(IView activeView)
		{
			// Fetch text properties
			TextProperties textProps = (TextProperties)(Application.BaseProps.FindBaseProperties(typeof(BText), 0));
			if (textProps == null)
			{
				// Unlike the tool, no default instance is made here, so nothing opens without
				// shared settings.
				return;
			} // if

			// Setup text layout
			DialogEventArgs e = new DialogEventArgs();
			e.DialogResult = textProps.ShowDialog(Application.MDIWindow);

			// Check the current tool
			Document doc = Application.ActiveDocument;
			if (doc != null)
			{
				Tool tool = doc.ToolStack.Peek();
				if (tool != null)
				{
					// Case 1 tells the current tool that the shared text settings may have
					// changed.
					tool.OnPropertiesChanged(1, e);
				}
			}
		}
	}
}
