/*
 * An interactive tool that adds or removes objects in a caller-owned target list by clicking on
 * them. Each object's highlight mirrors its membership in the list. OnActivate highlights
 * everything already in the list. OnDeactivate clears those highlights but keeps the list, so the
 * caller can read TargetObjects once Enter ends the tool.
 */
using System;
using System.Collections.Generic;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyMath;
using Cad.CyCore.Tools;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Editing.AssignProperties
{
	/// <summary>
	/// Tool for picking target objects interactively.
	/// </summary>
	public class ToolSelectTarget : Tool
	{
		private readonly Type targetType;
		private readonly BaseObjectCollList targetObjectList;

		/// <summary>
		/// Creates an instance of ToolSelectTarget.
		/// </summary>
		/// <param name="targetType">Type of the objects which can be picked.</param>
		/// <param name="targetObjectList">
		/// <see cref="BaseObjectCollList">List</see> of <see cref="IBaseObject">targets</see>
		/// to operate on.
		/// </param>
		public ToolSelectTarget(Document doc, Type targetType, BaseObjectCollList targetObjectList)
			: base(doc, Application.ActiveFoil, null, null, ExclusiveMode.Nestable)
		{
			flags |= ToolFlags.DoneByEnter;
			restrictToWorkingPlane = false;

			this.targetType = targetType;
			this.targetObjectList = targetObjectList;

			// When the cursor is a CursorStandard, its shape is set to None.
			CursorStandard standardCursor = cursor as CursorStandard;
			if (standardCursor != null)
				standardCursor.TypeOfCursor = CursorStandard.CursorType.None;
		}

		#region Properties

		public BaseObjectCollList TargetObjects
		{
			get { return targetObjectList; }
		}
		#endregion
		#region Transfer Manager Methods

		/// <summary>
		/// React to a transferred point.
		/// </summary>
		/// <param name="point">The transferred point.</param>
		/// <returns><b>The result of the tool's action</b> - <b>GoOn</b> means that the
		/// tool continues to accept points.</returns>
		protected override Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			IViewMapGeo viewMapGeo = currentViewMap as IViewMapGeo;
			// Without a geometric view map the click is ignored and the tool keeps running.
			if (viewMapGeo == null)
				return Result.GoOn;

			// Find the object under the cursor, if there is one.
			ObjectDetectionArgs objectDetectionArgs = new ObjectDetectionArgs();
			objectDetectionArgs.IncludeTypes.Add(targetType);

			// Child types that implement IChildObject and map to targetType in InternalDict can
			// also be picked. This lets a click on a part of a target object select that part.
			foreach (KeyValuePair<Type, Type> kvp in Application.InternalDict)
			{
				if (kvp.Key.GetInterface("IChildObject") != null && kvp.Value == targetType)
					objectDetectionArgs.IncludeTypes.Add(kvp.Key);
			}

			IBaseObject pickedObj = viewMapGeo.ObjectUnderCursor(currentPixPoint, objectDetectionArgs);

			if (pickedObj != null)
			{
				// The object is taken out of the view managers before its highlight changes and
				// put back afterwards.
				document.ViewManRemove(pickedObj as BaseObject, true);
				// Clicks toggle membership. An object already in the list is removed and
				// unhighlighted; any other object is added and highlighted.
				if (targetObjectList.Contains(pickedObj))
				{
					pickedObj.IsHighlighted = false;
					targetObjectList.Remove(pickedObj);
				}
				else
				{
					pickedObj.IsHighlighted = true;
					targetObjectList.Add(pickedObj);
				}
				document.ViewManInsert(pickedObj as BaseObject, true);
			}

			// The tool always returns GoOn, so picking goes on until the tool is finished from
			// outside, for example by Enter.
			return Result.GoOn;
		}

		public override void SetStatusbarText()
		{
			Application.StatusbarText = String.Format("{0}  ({1})", ResourceHelper.GetString("strStatusToolSelectTarget"), ResourceHelper.GetString("strStatusToolDoneByEnter"));
		}

		public override void OnActivate()
		{
			base.OnActivate();

			// View managers are disabled for the whole batch. They are re-enabled only if this
			// call was the one that disabled them.
			bool temporarilyDisabled = document.DisableAllViewMans(targetObjectList.ViewManUpdateFlags);
			foreach (IBaseObject obj in targetObjectList)
			{
				// Objects that are already highlighted are skipped, which avoids a needless remove
				// and insert.
				if (!obj.IsHighlighted)
				{
					document.ViewManRemove(obj as BaseObject, false);
					obj.IsHighlighted = true;
					document.ViewManInsert(obj as BaseObject, false);
				}
			}
			if (temporarilyDisabled)
				document.EnableAllViewMans(true);
		}

		public override void OnDeactivate(Result result)
		{
			base.OnDeactivate(result);

			bool temporarilyDisabled = document.DisableAllViewMans(targetObjectList.ViewManUpdateFlags);
			foreach (IBaseObject obj in targetObjectList)
			{
				// Only highlighted objects are touched. List membership is left as it is.
				if (obj.IsHighlighted)
				{
					document.ViewManRemove(obj as BaseObject, false);
					obj.IsHighlighted = false;
					document.ViewManInsert(obj as BaseObject, false);
				}
			}
			if (temporarilyDisabled)
				document.EnableAllViewMans(true);
		}
		#endregion
	}
}
