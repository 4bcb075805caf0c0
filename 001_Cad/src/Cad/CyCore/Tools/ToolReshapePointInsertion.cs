using Cad.CyCore.Cursors;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;

using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// This <b>Tool</b> reshapes a poly object by inserting a point.
	/// </summary>
	public class ToolReshapePointInsertion : Tool
	{
		#region Fields (5)

		/// <summary>
		/// Contains informations for hooking the reshaping tool.
		/// </summary>
		protected readonly HookInformation hookInformation;
		/// <summary>
		/// Contains the previous polygon.
		/// </summary>
		private readonly Poly3 previousPoly;
		/// <summary>
		/// Indicates that we already know the line to add a point to.
		/// </summary>
		private bool lineIndexDefined;
		/// <summary>
		/// Indicates whether the polygon is supposed to stay coplanar.
		/// </summary>
		protected bool checkCoplanar = true;
		/// <summary>
		/// lineIndex contains the index of the line to add a point to.
		/// </summary>
		private int lineIndex = -1;

		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Initializes a new instance of the <i>ToolReshapePointInsertion</i> class.
		/// </summary>
		/// <param name="doc">The <i>Document</i> the tool is bound to.</param>
		/// <param name="foil">The <i>BFoil</i> the tool is bound to.</param>
		/// <param name="hookInformation">The information needed for hooking this tool.</param>
		/// <param name="undoText">The text for the undo list.</param>
		public ToolReshapePointInsertion(Document doc, BFoil foil, HookInformation hookInformation,
			string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Exclusive)
		{
			if (hookInformation == null)
			{
				throw new BaseArgumentNullException("hookInformation");
			}

			this.hookInformation = hookInformation;

			this.restrictToWorkingPlane = false;
			this.restrictToStartViewMap = true;
			this.suppressSnapping = true;

			// Only a Poly3 geometry gets the edge-picking constraint; any other geometry leaves
			// previousPoly null and the first point aborts the tool.
			this.previousPoly = this.hookInformation.Geometry as Poly3;
			if (previousPoly != null)
			{
				// The constraint works on a copy, so previousPoly stays the unchanged shape handed
				// to the reshape event as the old geometry.
				ToolConstraintPoly constraintPoly =
					new ToolConstraintPoly(new Poly3(previousPoly));
				this.ToolConstraintStack.Push(constraintPoly);
			}

			if (!hookInformation.Is2DInformation)
			{
				// 2D hooks keep the cursor chosen by the base tool; only 3D hooks get the
				// crosswire cursor.
				this.cursor = new CursorCrossWire3D(this, 0.5);
			}
		}

		#endregion Constructors

		#region Methods (2)

		// Public Methods (1) 

		/// <summary>
		/// Show a remark in the statusbar.
		/// </summary>
		public override void SetStatusbarText()
		{
			if (!this.lineIndexDefined)
			{
				Application.StatusbarText = ResourceHelper.GetString(
					"strStatusReshapeDefineEdge");
			}
			else
			{
				Application.StatusbarText = ResourceHelper.GetString(
					"strStatusReshapeDefinePos");
			}
		}

		// Protected Methods (1) 

		/// <summary>
		/// Transfers a point entered by the user into model space.
		/// </summary>
		/// <param name="point">the point in model space.</param>
		/// <returns>The result the tool wants to be performed.</returns>
		protected override Result TransferPoint(Vector3 point)
		{
			// The base result is kept and returned after a completed insertion; the abort and
			// continue paths replace it.
			Result result = base.TransferPoint(point);

			if (this.previousPoly == null)
			{
				return Result.Abort;
			}

			if (this.lineIndexDefined == false) // Define edge
			{
				// The edge constraint is popped whether or not an edge was hit, so a second click
				// never reaches this branch again.
				ToolConstraintPoly tcPoly = this.ToolConstraintStack.Pop() as ToolConstraintPoly;

				if (tcPoly != null)
				{
					this.lineIndex = tcPoly.LineIndex;
					if (this.lineIndex >= 0)
					{
						this.lineIndexDefined = true;
						// Snapping stays off while the edge is picked and is turned on only for
						// placing the new vertex.
						this.suppressSnapping = false;

						Poly3 cursorPoly = new Poly3();

						Vector3 P0, PCursor, P1;
						// The edge after the last point closes the polygon. Example: with 4
						// points, index 3 joins point 3 back to point 0.
						if (this.lineIndex == this.previousPoly.PointCount - 1)
						{ // Last point
							P0 = this.previousPoly.Points[
								this.previousPoly.PointCount - 1];
							PCursor = point;
							P1 = this.previousPoly.Points[0];
						}
						else
						{
							P0 = this.previousPoly.Points[this.lineIndex];
							PCursor = point;
							P1 = this.previousPoly.Points[this.lineIndex + 1];
						}
						cursorPoly.Points.Add(P0);
						cursorPoly.Points.Add(PCursor);
						cursorPoly.Points.Add(P1);

						// The rubber-band cursor shows the two edge ends joined through the mouse
						// point, so the user sees the split before clicking.
						HookInformation cursorHookInformation = new HookInformation(
							startViewMap as ViewMap2D, this.hookInformation.BaseObject, cursorPoly);

						this.cursor = new CursorReshapeObject(this, cursorHookInformation, 1);
						// In 3D views the object's own move constraint limits where the new vertex
						// may go; without it the position is free.
						if (this.startViewMap is ViewMap3D)
						{
							// Defining add position in 3D space
							ToolConstraint modifyConstraint =
								this.hookInformation.BaseObject.GetMutationConstraint(this,
								Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);

							if (modifyConstraint != null)
							{
								this.ToolConstraintStack.Push(modifyConstraint);
							}
							// else there is no way to amend geometry
						}

						return Result.GoOn;
					}
					else
					{
						return Result.Abort;
					}
				}
			}
			else // Define add position finished
			{
				Poly3 newPoly;
				Vector3 PNew;

				// Guards the later Insert and Add against an index that no longer fits the
				// polygon.
				if (this.lineIndex < 0 || this.lineIndex >= this.previousPoly.PointCount)
				{
					return Result.Abort;
				}
				newPoly = new Poly3(this.previousPoly);

				ViewMan2D viewMan = null;
				if (this.hookInformation.Is2DInformation)
				{
					viewMan = startViewMap.ViewMan as ViewMan2D;
					if (viewMan == null)
					{
						return Result.Abort;
					}
					// The round trip through view coordinates brings the click onto the view plane
					// before it is used in world coordinates.
					PNew = viewMan.WCtoViewManC(point);
					PNew = viewMan.ViewManCtoWC(PNew);
				}
				else
				{
					PNew = new Vector3(point);
				}

				IReshapeable reshapeableObj = this.hookInformation.BaseObject as IReshapeable;
				if (reshapeableObj == null)
				{
					return Result.Abort;
				}

				// Test if the resulting point will emigrate
				Plane reshapePlane = reshapeableObj.ReshapePlane;
				if (reshapePlane != null)
				{
					// For 3D hooks the point is kept as entered and is not projected onto the
					// reshape plane.
					if (this.hookInformation.Is2DInformation)
					{
						// Allow modifications coplanar to viewplane only if they are constraint
						// to the viewplane or parallel axis. If one of these constraints are
						// given, PNew.z will stay equal, otherwise it won't.
						if (reshapeableObj.IsModifiableBy(ReshapeModifications.CompatiblePlane) &&
							viewMan.ViewPlane.Normal.NearEqual(Vector3.unitZ))
						{
							// In a top view (normal along Z) a compatible-plane object keeps the
							// new vertex at the height of the first point instead of projecting
							// it.
							PNew.z = this.previousPoly.Points[0].z;
						}
						else
						{
							PNew = reshapePlane.Project(PNew);
						}
					}
				}

				// Modify the shape
				if (this.lineIndex < newPoly.PointCount - 1)
				{
					newPoly.Points.Insert(this.lineIndex + 1, PNew);
				}
				else
				{
					newPoly.Points.Add(PNew);
				}

				// Validate the new poly with the object's specific reshaping rules
				Poly3.UserValidationFlags validationFlags =
					Poly3.UserValidationFlags.FlagCheckContinuity |
					Poly3.UserValidationFlags.FlagInhibitStacking;
				if (checkCoplanar)
				{
					validationFlags |= Poly3.UserValidationFlags.FlagCheckCoplanarity;
				}
				// When validation fails nothing is reshaped, yet the base result is still
				// returned.
				if (newPoly.UserValidation(validationFlags, false))
				{
					// Set modification event data
					BaseObjectEventDataReshaped e =
						new BaseObjectEventDataReshaped(this.previousPoly, newPoly);

					// Apply tool modifications to the selected object.
					this.document.ReshapeObject(this.hookInformation.BaseObject, e, true);
				}
			}

			return result;
		}

		#endregion Methods
	}
}
