namespace Cad.CyCore.Tools
{
	using System.Windows;
	using Cad.CyMath;
	using Cad.CyCore.UndoRedo;
	using Cad.CyCore.Collections;

	/// <summary>
	/// Constraint that stores the object under the cursor on the tool instead of moving the point.
	/// </summary>
	public class ToolConstraintChooseObject : ToolConstraint
	{
		#region Methods
		/// <summary>
		/// Returns true only when the chosen object changed, so the caller can react only to actual
		/// changes; the point itself is left as it is.
		/// </summary>
		public override bool ConstrainPoint(Tool tool, ref Vector3 point)
		{
			// Get IChooseObjectTool interface
			IChooseObjectTool m = tool as IChooseObjectTool;

			// If point is valid and tool is valid
			if ((point != null) && (m != null))
			{
				// Get ViewMapGeo
				ViewMapGeo viewMap = tool.CurrentViewMap as ViewMapGeo;
				if (viewMap != null)
				{
					BaseObject oldObject = m.CurrentObject;
					BaseObject newObject = viewMap.ObjectUnderCursor(point, m.DetectionArgs) as BaseObject;
					m.CurrentObject = newObject;
					// Reference comparison: the same object found again counts as no change, and
					// leaving all objects changes it to null.
					return (oldObject != newObject);					
				}
			}

			// Current point is invalid
			return false;
		}
		#endregion
	}
}
