using System;
using System.Collections.Generic;

using Cad.CyCore.Cursors;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// Works like the NextPoint tool but with less functions.
	/// 
	/// Do not use this tool if you want to measure something!
	/// This tool is for CyIntelliCAD internal use only!
	/// </summary>
	public class ToolChoosePoly : ToolOnePoint, IChooseObjectTool
	{
		/// <summary>
		/// When true, TransferPoint skips 3D snap surfaces and only takes a polygon from the
		/// current object in a 2D view map.
		/// </summary>
		private readonly bool only2D;
		private Poly3 chosenPoly;

		// Declarations
		protected BaseObject currentObject;
		protected ObjectDetectionArgs detectionArgs;
		/// <summary>
		/// One polygon per view map for the current object, or null where none can be built. Filled
		/// only from ModifyCursorOnReplace, and cleared whenever CurrentObject changes.
		/// </summary>
		private readonly IDictionary<IViewMapGeo, Poly3> viewMapPolys = new Dictionary<IViewMapGeo, Poly3>();

		#region Constructors

		/// <summary>
		/// Neue Tool-Instanz erzeugen
		/// </summary>
		/// <param name="doc">Document, on which the tool is working</param>
		/// <param name="foil">BFoil, auf dem was gemacht wird</param>
		/// <param name="only2D"></param>
		/// <param name="undoText">Text to put into undo-/redo-stack if command is finished</param>
		public ToolChoosePoly(Document doc, BFoil foil, bool only2D, string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Nestable)
		{
			this.restrictToWorkingPlane = false;
			this.only2D = only2D;
			this.chosenPoly = null;
			this.currentObject = null;

			// The cursor must exist before the detection arguments below, because IgnoreNode reads
			// its 3D node.
			cursor = new CursorChoosePoly(this);

			this.detectionArgs = new ObjectDetectionArgs();
			this.detectionArgs.IgnoreNode = cursor.Cursor3D;
			this.detectionArgs.ActiveFoil = this.foil;

			// Set basic constraints
			this.ToolConstraintStack.Push(new ToolConstraintChooseObject());
		}

		#endregion
		#region Properties

		public ObjectDetectionArgs DetectionArgs
		{
			get { return detectionArgs; }
		}

		public BaseObject CurrentObject
		{
			get { return currentObject; }
			set
			{
				// Cached polygons belong to the previous object, so they are dropped only when a
				// different instance is assigned. Re-assigning the same object keeps them.
				if (!Object.ReferenceEquals(currentObject, value))
				{
					this.currentObject = value;
					viewMapPolys.Clear();
				}
			}
		}

		public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
		{
			// Computed at most once per view map. A null entry also counts as present, so a view
			// map that gave no polygon is not retried.
			if (!viewMapPolys.ContainsKey(viewMap))
				calculatePolyForViewMap(viewMap);
		}

		#endregion
		#region IToolClass Members

		/// <summary>
		/// Statusleiste mit eigenem Text besetzen
		/// Override this method to restore the statusbar when the tool is not active.
		/// </summary>
		public override void SetStatusbarText()
		{
			if (only2D)
				Application.StatusbarText = ResourceHelper.GetString("strStatusToolChoosePoly2D");
			else
				Application.StatusbarText = ResourceHelper.GetString("strStatusToolChoosePoly");
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			SnapInfo info = this.SnapInfo;

			// Not 2D only, try to get 3D snap
			if (!only2D && info != null && info.Count > 0)
			{
				// The first snap entry with a 3D object, a valid triangle ID and a polygon from
				// its triangles wins. Later entries are ignored.
				for (int i = 0; i < info.Count; i++)
				{
					if (info[i].SnapObject3D != null && info[i].SnapObject3DTriangleID >= 0)
					{
						Triangle3List tris = info[i].GetSnapTriangles3D();
						if (tris != null)
						{
							chosenPoly = tris.CreatePolygon(info[i].SnapPlane);
							if (chosenPoly != null)
							{
								// The snap plane travels with the result in Tag, so the caller
								// knows which plane the polygon lies in.
								chosenPoly.Tag = info[i].SnapPlane;
								base.ResultingObject = chosenPoly;
								return Result.Object;
							}
						}
					}
				}
			}

			// 2D choose doesn't support 3D choice, but only for 2D ViewMaps, now!
			if (currentViewMap is ViewMap2D currMap && currentObject != null)
			{
				// Fallback that works only in a 2D view map with a current object: the object's 2D
				// outline is converted to world coordinates, and Tag is set to that view's plane.
				Poly2 wPoly = currentObject.GetPoly2D(currMap.ViewMan2D);
				if (wPoly == null)
					return Result.GoOn;
				chosenPoly = currMap.ViewMan2D.ViewManCtoWC(wPoly);
				chosenPoly.Tag = currMap.ViewMan2D.ViewPlane;
				base.ResultingObject = chosenPoly;
				return Result.Object;
			}
			// No snap surface and no usable 2D object: the tool keeps waiting for another point.
			return Result.GoOn;
		}

		public IDictionary<IViewMapGeo, Poly3> ViewMapPolys
		{
			get { return viewMapPolys; }
		}

		#endregion

		public bool Only2D
		{
			get { return only2D; }
		}

		public Poly3 ChosenPoly
		{
			get { return chosenPoly; }
		}

		private void calculatePolyForViewMap(IViewMapGeo viewMap)
		{
			ViewMap2D   vm2D  = viewMap as ViewMap2D;
			ViewMan     vman  = viewMap.ViewMan as ViewMan2D;

			// This local hides the only2D field. It is true here only when both the view map and
			// its ViewMan are 2D.
			bool only2D = vm2D != null && vman != null;

			if (currentObject != null && only2D)
			{				
				Poly2 wPoly = currentObject.GetPoly2D((ViewMan2D) vman);
				// When GetPoly2D returns null no entry is added, so the next ModifyCursorOnReplace
				// for this view map tries again.
				if (wPoly != null)
					viewMapPolys.Add(viewMap, ((ViewMan2D) vman).ViewManCtoWC(wPoly));
			}
			else // ignore that we go back to 3D (thus two steps still required!)
			{
				// Non-2D view maps get a null entry, so no outline is computed for them.
				viewMapPolys.Add(viewMap, null);
			}
		}
	}
}
