/*
 * Places a clone of the drag object into the document at each transferred point. Each clone is
 * moved by the point plus the current toggle offset, rotated about its own origin by the tool
 * angle, and inserted as one undo entry while view managers are disabled.
 */
namespace Cad.CyCore.Tools
{
	using Cad.CyCore.Collections;
	using Cad.CyMath;
	using Cad.CyCore.UndoRedo;

	public class ToolPlaceSymbol : ToolPlaceObject
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ToolPlaceSymbol(BaseObject obj, Document doc, BFoil foil, string undoText, Tool.ExclusiveMode exclusiveMode) :
			base(obj, doc, foil, undoText, exclusiveMode)
		{
			IToggleOffsetProvider p = obj as IToggleOffsetProvider;
			if (p != null)
			{
				p.AddToggleOffsets(toggleOffsets, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
			}
		}

		#endregion
		#region Methods

		/// <summary>
		/// Transfers a point 
		/// </summary>
		/// <param name="point">The point to transfer</param>
		protected override Tool.Result TransferPoint(Vector3 point)
		{
			// Duplicate drag object
			BaseObject placedObject = (BaseObject)(dragObject.Clone());

			// Insert into undo manager
			bool viewMansDisabled = document.DisableAllViewMans(placedObject.ViewManUpdateFlags);
			try
			{
				// Move and rotate symbol
				Vector3 transVector = point + this.ToggleOffset;
				// Skips the move when the translation is practically zero, with a squared length
				// of at most about 1e-10.
				if (transVector.LengthSquared > 1.0000000000000002e-10)
					placedObject.Move(transVector, false);
				if (Util.NearZero(angle) == false)
					placedObject.Rotate(placedObject.Transformation.Matrix.Origin, Vector3.unitZ, angle, false);

				document.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
				// Top views insert onto the tool's foil; other views insert the clone exclusively
				// into the current view map.
				if (currentViewMap.ViewMan is ViewManTopView)
					document.Insert(placedObject, foil, Document.UndoMode.CreateItem);
				else
					document.InsertExclusively(placedObject, currentViewMap, Document.UndoMode.CreateItem);
				document.DocUndoManager.CloseEntry();
			}
			finally
			{
				// Re-enables view managers only when the disable call returned true, including
				// when insertion threw.
				if (viewMansDisabled)
				{
					document.EnableAllViewMans(true);
				}	
			}
			return Tool.Result.GoOn;
		}
		#endregion
	}
}
