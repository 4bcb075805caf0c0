/*
 * Holds the settings for copying one selected object several times, and the tool that turns those
 * settings into copies. ToolMultiCopy takes the first selected object and loads its saved options,
 * and lets the object adjust them before ApplyPermissions moves the plane and direction onto
 * allowed values. CalculateTransformations then builds one absolute world position per copy,
 * stepping out from the object's origin, and stores the accumulated Z rotation in each position's
 * Tag. UpdateCursor redraws the preview from these positions. Finish recalculates them once more,
 * and AddCopies clones the object at each one inside a single undo entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Cad.CyCore;
using Cad.CyCore.UndoRedo;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;
using Cad.CyVisu.Public;
using Cad.CyVisu.SceneGraph;
using PlaneType = Cad.CyMath.Util.PlaneType;
using Cad.CyCore.Resources;
using Cad.MiveTro;
using Cad.MiveTro.Tools.MultiCopy;

namespace Cad.CyCore.Tools.MultiCopy
{
	///
	/// <summary>
	/// Options for tool multi copy.
	/// </summary>
	/// 
	public class ToolMultiCopyOptions : ICloneable, ICopyable<ToolMultiCopyOptions>, ICyDialogDefaultsProvider
	{

		/// <summary>
		/// Only ReadDefaults and WriteDefaults persist the scalar fields and the two enums.
		/// UserPlane, UserNormal, UserDimensions and Permissions are not saved to configuration.
		/// </summary>
		private int mNumberOfCopies;
		private double mDistance;
		private bool mUseClearance;
		private double mIncreaseDistance;
		private double mIncreaseLevel;
		private double mIncreaseRotateZ;
		private PlaneType mPlaneType;
		private Plane mUserPlane;
		private Vector3 mUserNormal;
		private Vector3 mUserDimensions;
		private MultiCopyDirectionType mDirection;
		private double mUserAngle;
		private double mIncreaseAngle;


		/// <summary>
		/// The three reference-typed user values start as null. Code that reads them treats null as
		/// "not given" and falls back to computed values.
		/// </summary>
		public ToolMultiCopyOptions()
		{
			mNumberOfCopies = 1;
			mDistance = 1.0;
			mUseClearance = false;
			mIncreaseDistance = 0.0;
			mIncreaseLevel = 0.0;
			mIncreaseRotateZ = 0.0;
			mPlaneType = default(PlaneType);
			mUserPlane = null;
			mUserNormal = null;
			mUserDimensions = null;
			mDirection = MultiCopyDirectionType.Direction0;
			mUserAngle = 0.0;
			mIncreaseAngle = 0.0;
		}


		///
		///<summary>
		///Copy constructor.
		///</summary>
		///<param name="srcProfile"> The profile to duplicate. </param>
		///
		public ToolMultiCopyOptions(ToolMultiCopyOptions srcProfile)
		{
			// A new instance starts with the field initializers, so Permissions is
			// PermissionsDefault and everything else is zero or null. CopyValuesToInner then
			// overwrites every field from the source.
			if (srcProfile == null)
			{
				throw new BaseArgumentNullException("srcProfile");
			}
			srcProfile.CopyValuesToInner(this);
		}


		///
		///<summary>
		///IClonable.Clone implementation.
		///</summary>
		///
		public virtual object Clone()
		{
			return new ToolMultiCopyOptions(this);
		}


		///
		///<summary>
		///Permissions.
		///</summary>
		///
		public MultiCopyPermissionFlags Permissions
		{
			get { return mPermissions; }
			set { mPermissions = value; }
		}
		/// <summary>
		/// PermissionsDefault is PermissionsAll without PlaneSelf, so the Self plane is only
		/// allowed when an object grants it.
		/// </summary>
		public const MultiCopyPermissionFlags PermissionsDefault = MultiCopyPermissionFlags.PlaneXY | MultiCopyPermissionFlags.PlaneXZ | MultiCopyPermissionFlags.PlaneYZ | MultiCopyPermissionFlags.Direction0 | MultiCopyPermissionFlags.Direction90 | MultiCopyPermissionFlags.Direction180 | MultiCopyPermissionFlags.Direction270 | MultiCopyPermissionFlags.DirectionAngle | MultiCopyPermissionFlags.DirectionIncreaseAngle;
		public const MultiCopyPermissionFlags PermissionsAll = MultiCopyPermissionFlags.PlaneXY | MultiCopyPermissionFlags.PlaneXZ | MultiCopyPermissionFlags.PlaneYZ | MultiCopyPermissionFlags.PlaneSelf | MultiCopyPermissionFlags.Direction0 | MultiCopyPermissionFlags.Direction90 | MultiCopyPermissionFlags.Direction180 | MultiCopyPermissionFlags.Direction270 | MultiCopyPermissionFlags.DirectionAngle | MultiCopyPermissionFlags.DirectionIncreaseAngle;
		/// <summary>
		/// The initializer runs before every constructor. A default-constructed instance therefore
		/// starts with PermissionsDefault, not with no flags.
		/// </summary>
		private MultiCopyPermissionFlags mPermissions = PermissionsDefault;


		///
		///<summary>
		///The number of object copies.
		///</summary>
		///
		public int NumberOfCopies
		{
			get { return mNumberOfCopies; }
			set { mNumberOfCopies = value; }
		}


		///
		///<summary>
		///The distance between two copies.
		///</summary>
		///
		public double Distance
		{
			get { return mDistance; }
			set { mDistance = value; }
		}


		///
		///<summary>
		///If true, the object dimensions are added to the distance.
		///</summary>
		///
		public bool UseClearance
		{
			get { return mUseClearance; }
			set { mUseClearance = value; }
		}


		///
		///<summary>
		///The distance increment.
		///</summary>
		///
		public double IncreaseDistance
		{
			get { return mIncreaseDistance; }
			set { mIncreaseDistance = value; }
		}


		///
		///<summary>
		///The level increment.
		///</summary>
		///
		public double IncreaseLevel
		{
			get { return mIncreaseLevel; }
			set { mIncreaseLevel = value; }
		}


		///
		///<summary>
		///The angle increment around Z-axis.
		///</summary>
		///
		public double IncreaseRotateZ
		{
			get { return mIncreaseRotateZ; }
			set { mIncreaseRotateZ = value; }
		}


		///
		///<summary>
		///The plane.
		///</summary>
		///
		public PlaneType Plane
		{
			get { return mPlaneType; }
			set { mPlaneType = value; }
		}


		///
		///<summary>
		///The user defined plane.
		///</summary>
		///
		public Plane UserPlane
		{
			get { return mUserPlane; }
			set { mUserPlane = value; }
		}


		///
		///<summary>
		///The user defined normal.
		///Its angle is added to the direction angle.
		///</summary>
		///
		public Vector3 UserNormal
		{
			get { return mUserNormal; }
			set { mUserNormal = value; }
		}


		///
		///<summary>
		///The user defined dimensions.
		///</summary>
		///
		public Vector3 UserDimensions
		{
			get { return mUserDimensions; }
			set { mUserDimensions = value; }
		}


		///
		///<summary>
		///The direction.
		///</summary>
		///
		public MultiCopyDirectionType Direction
		{
			get { return mDirection; }
			set { mDirection = value; }
		}


		///
		///<summary>
		///The angle according to Direction.
		///</summary>
		///
		public double Angle
		{
			get
			{
				// The four fixed directions map to radians counter-clockwise from the X axis. For
				// example, Direction90 gives PI/2, about 1.5708.
				switch (mDirection)
				{
					case MultiCopyDirectionType.Direction0 : return 0.0;
					case MultiCopyDirectionType.Direction90 : return Math.PI / 2.0;
					case MultiCopyDirectionType.Direction180 : return Math.PI;
					case MultiCopyDirectionType.Direction270 : return Math.PI * 1.5;
					case MultiCopyDirectionType.DirectionAngle : return mUserAngle;
				}
				// DirectionAngle and any other direction value both fall back to the user's own
				// angle.
				return mUserAngle;
			}
		}


		///
		///<summary>
		///The angle between X-axis and the direction defined as angle by the user.
		///</summary>
		///
		public double UserAngle
		{
			get { return mUserAngle; }
			set { mUserAngle = value; }
		}


		///
		///<summary>
		///The angle increment for the angle between X-axis and the direction.
		///</summary>
		///
		public double IncreaseAngle
		{
			get { return mIncreaseAngle; }
			set { mIncreaseAngle = value; }
		}


		///
		///<summary>
		///Copy values to another options profile.
		///</summary>
		///<param name="destination"> The profile to copy to. </param>
		///
		public virtual void CopyValuesTo(ToolMultiCopyOptions destination)
		{
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}
			// Copying onto itself returns early, so the shared-instance logic in CopyValuesToInner
			// never runs with source and target being the same object.
			if (destination == this)
			{
				return;
			}
			destination.CopyValuesFrom(this);
		}


		///
		///<summary>
		///Copy values from another options profile.
		///</summary>
		///<param name="source"> The profile to copy from. </param>
		///
		public virtual void CopyValuesFrom(ToolMultiCopyOptions source)
		{
			if (source == null)
			{
				throw new BaseArgumentNullException("source");
			}
			if (source == this)
			{
				return;
			}

			source.CopyValuesToInner(this);
		}


		#region ICyDialogDefaultsProvider Mitglieder


		///
		///<summary>
		///Read values from config and assign them to the user interface network of the parent dialog widget.
		///</summary>
		///
		public virtual bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// Returns false without touching any field when there is no category. The constructor
			// of ToolMultiCopy also skips the call when no category exists.
			CyConfigCategory config_category = eventArgs.ConfigCategory;
			if (config_category == null)
			{
				return false;
			}

			// Read the following parameters:
			mNumberOfCopies = config_category.GetValue<int>("numberOfCopies", 1);
			mDistance = config_category.GetValue<double>("distance", 1.0);
			mUseClearance = config_category.GetValue<bool>("useClearance", false);
			mIncreaseDistance = config_category.GetValue<double>("increaseDistance", 0.0);
			mIncreaseLevel = config_category.GetValue<double>("increaseLevel", 0.0);
			mIncreaseRotateZ = config_category.GetValue<double>("increaseRotateZ", 0.0);
			// Enums are stored as their integer values. An unknown stored number is cast without a
			// check, and ApplyPermissions later moves it onto a defined, permitted value.
			mPlaneType = (PlaneType)config_category.GetValue<int>("plane", (int)default(PlaneType));
			mDirection = (MultiCopyDirectionType)config_category.GetValue<int>("direction", (int)MultiCopyDirectionType.Direction0);
			mUserAngle = config_category.GetValue<double>("userAngle", 0.0);
			mIncreaseAngle = config_category.GetValue<double>("increaseAngle", 0.0);

			return true;
		}


		///
		///<summary>
		///Read values from the user interface network of the parent dialog widget and write them to configuration.
		///</summary>
		///
		public virtual bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory config_category = eventArgs.ConfigCategory;
			if (config_category == null)
			{
				return false;
			}

			// Write the following parameters:
			config_category.SetValue("numberOfCopies", mNumberOfCopies);
			config_category.SetValue("distance", mDistance);
			config_category.SetValue("useClearance", mUseClearance);
			config_category.SetValue("increaseDistance", mIncreaseDistance);
			config_category.SetValue("increaseLevel", mIncreaseLevel);
			config_category.SetValue("increaseRotateZ", mIncreaseRotateZ);
			config_category.SetValue("plane", (int)mPlaneType);
			config_category.SetValue("direction", (int)mDirection);
			config_category.SetValue("userAngle", mUserAngle);
			config_category.SetValue("increaseAngle", mIncreaseAngle);

			// Fields are set first and persisted in one call at the end. The return value is
			// whatever PersistChanges reports, not just whether the category existed.
			return config_category.Configuration.PersistChanges();
		}


		#endregion


		///
		///<summary>
		///Apply permissions.
		///</summary>
		///
		public void ApplyPermissions()
		{
			// Steps the direction forward through the enum until it reaches one whose permission
			// flag is set. Past the last defined value it wraps to Direction0. The ten-step cap
			// ends the loop even if no direction is permitted, leaving whatever value it stopped
			// on. Example: with Direction90 current and only Direction180 permitted, the first
			// pass increments to the next value, and the second pass finds it permitted and stops.
			bool cont = true;
			for (int i = 0; (cont) && (i < 10); i++)
			{
				switch (mDirection)
				{
					// Any direction not listed, including DirectionAngle, needs the DirectionAngle
					// flag.
					default : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.DirectionAngle); break;
					case MultiCopyDirectionType.Direction0 : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.Direction0); break;
					case MultiCopyDirectionType.Direction90 : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.Direction90); break;
					case MultiCopyDirectionType.Direction180 : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.Direction180); break;
					case MultiCopyDirectionType.Direction270 : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.Direction270); break;
				}
				if (cont)
				{
					mDirection++;
					if (!Enum.IsDefined(typeof(MultiCopyDirectionType), mDirection))
					{
						mDirection = MultiCopyDirectionType.Direction0;
					}
				}
			}
			cont = true;
			// Same stepping and wrapping for the plane, with default(PlaneType) as the wrap
			// target. Any plane not listed below is checked against the PlaneXY flag.
			for (int i = 0; (cont) && (i < 10); i++)
			{
				switch (mPlaneType)
				{
					default : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.PlaneXY); break;
					case PlaneType.Horizontal : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.PlaneXZ); break;
					case PlaneType.Vertical : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.PlaneYZ); break;
					case PlaneType.Self : cont = !FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.PlaneSelf); break;
				}
				if (cont)
				{
					mPlaneType++;
					if (!Enum.IsDefined(typeof(PlaneType), mPlaneType))
					{
						mPlaneType = default(PlaneType);
					}
				}
			}
			// Without the DirectionIncreaseAngle permission, every copy keeps the same direction,
			// because the per-copy angle step becomes zero.
			if (!FlagSet.AllFlagsSet(mPermissions, MultiCopyPermissionFlags.DirectionIncreaseAngle))
			{
				mIncreaseAngle = 0.0;
			}
		}


		/// <summary>
		/// Shared by the copy constructor, CopyValuesTo and CopyValuesFrom, so any new field must
		/// be added here to survive cloning. For the three reference-typed values, null on the
		/// source clears the target. If the target has no instance, a new one is built from the
		/// source's. If it already has one, it keeps its own instance and receives the values
		/// through CopyValuesFrom.
		/// </summary>
		private void CopyValuesToInner(ToolMultiCopyOptions target)
		{
			target.mPermissions = mPermissions;
			target.mNumberOfCopies = mNumberOfCopies;
			target.mDistance = mDistance;
			target.mUseClearance = mUseClearance;
			target.mIncreaseDistance = mIncreaseDistance;
			target.mIncreaseLevel = mIncreaseLevel;
			target.mIncreaseRotateZ = mIncreaseRotateZ;
			target.mPlaneType = mPlaneType;
			target.mDirection = mDirection;
			target.mUserAngle = mUserAngle;
			target.mIncreaseAngle = mIncreaseAngle;

			if (mUserPlane == null)
			{
				target.mUserPlane = null;
			}
			else
			{
				if (target.mUserPlane == null)
				{
					target.mUserPlane = new Plane(mUserPlane);
				}
				else
				{
					target.mUserPlane.CopyValuesFrom(mUserPlane);
				}
			}
			if (mUserNormal == null)
			{
				target.mUserNormal = null;
			}
			else
			{
				if (target.mUserNormal == null)
				{
					target.mUserNormal = new Vector3(mUserNormal);
				}
				else
				{
					target.mUserNormal.CopyValuesFrom(mUserNormal);
				}
			}
			if (mUserDimensions == null)
			{
				target.mUserDimensions = null;
			}
			else
			{
				if (target.mUserDimensions == null)
				{
					target.mUserDimensions = new Vector3(mUserDimensions);
				}
				else
				{
					target.mUserDimensions.CopyValuesFrom(mUserDimensions);
				}
			}
		}
	}
}

namespace Cad.CyCore.Tools.MultiCopy
{

	///
	/// <summary>
	/// Tool to copy any objects.
	/// </summary>
	/// 
	public class ToolMultiCopy : Tool
	{

		/// <summary>
		/// Stays null when the selection is empty or its first object cannot be copied. Finish and
		/// AddCopies then do nothing.
		/// </summary>
		private readonly BaseObject mBaseObject;
		private readonly Vector3 mStartPoint = new Vector3();
		/// <summary>
		/// Holds absolute world positions, one per copy, not offsets. Each Tag carries that copy's
		/// accumulated Z rotation as a double, and AddCopies subtracts mStartPoint to get the move.
		/// </summary>
		private readonly Vector3List mTransformations = new Vector3List();
		/// <summary>
		/// Filled only after the first CalculateTransformations call in the constructor. The
		/// clearance distance therefore reflects the object's size from the next recalculation on.
		/// </summary>
		private readonly BoundingBox mBoundingBox = new BoundingBox();

		private readonly ToolMultiCopyOptions mToolOptions = new ToolMultiCopyOptions();


		public ToolMultiCopy(Document doc, BFoil foil)
			: base(doc, foil, null, null, ExclusiveMode.Exclusive)
		{
			// Only the first selected object is used. If it is missing or does not allow Copy, the
			// constructor stops here, leaving no cursor and no options control.
			restrictToWorkingPlane = false;

			// Initialize attributes and state:
			if (document.SelectedObjects.Count == 0)
			{
				return;
			}
			mBaseObject = document.SelectedObjects[0] as BaseObject;
			if ((mBaseObject == null) || (!mBaseObject.IsMutableBy(Modifications.Copy)))
			{
				mBaseObject = null;
				return;
			}

			// Read defaults:
			string config_category_name = GlobalConfig.GetCategoryName(CyConfigCategoryType.Object, this);
			CyConfigCategory config_category = GlobalConfig.Categories[config_category_name, false];
			if (config_category != null)
			{
				// Saved defaults are read before the object adjusts the options. ApplyPermissions
				// then runs last, so neither a stored value nor the object can leave a disallowed
				// plane or direction selected.
				mToolOptions.ReadDefaults(new CyDialogDefaultsEventArgs(config_category));
			}

			// Initialize options:
			mBaseObject.ModifyMutationOptions(Modifications.Copy, mToolOptions);
			mToolOptions.ApplyPermissions();

			// Create the constraint:
			ToolConstraint constraint = mBaseObject.GetMutationConstraint(this, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
			if (constraint != null)
			{
				ToolConstraintStack.Push(constraint);
			}

			// Initialize the start position:
			Vector3 origin = mBaseObject.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
			// Values are copied into the readonly point, so the origin object returned by the base
			// object is not kept.
			mStartPoint.CopyValuesFrom(origin);

			// Initialize transformations:
			CalculateTransformations();

			// Initialize cursor:
			cursor = new CursorMultiCopy(this, mBaseObject);

			// Initialize bounding box:
			BConstructionalElement object3d = mBaseObject as BConstructionalElement;
			// For 3D elements the box comes from the world bounds of their scene node. Otherwise
			// it is built from the object's 2D outline, with each point converted to world
			// coordinates. This only happens when the current view map is 2D; in other cases the
			// box stays empty.
			if (object3d != null)
			{
				ISceneNode node3d = object3d.GetVisualizationObject();
				if (node3d != null)
				{
					IBounds bounds = node3d.WorldBounds;
					mBoundingBox.AddBounds(bounds);
				}
			}
			else
			{
				ViewMap2D viewmap2d = currentViewMap as ViewMap2D;
				if (viewmap2d != null)
				{
					Poly2 poly = mBaseObject.GetPoly2D(viewmap2d.ViewMan as ViewMan2D);
					IBounds bounds = new BoundingBox();
					foreach (Vector2 p in poly.Points)
					{
						Vector3 p3d = viewmap2d.ViewManCtoWC(p);
						bounds.AddPoint(p3d.x, p3d.y, p3d.z);
					}
					mBoundingBox.AddBounds(bounds);
				}
			}

			// Create the options control:
			optionsControl = new ToolMultiCopyOptionsControl(this, mToolOptions);
		}


		public override void OnActivate()
		{
			base.OnActivate();
			// Update view:
			UpdateAllViews(ViewUpdateReason.DrawCursor);
		}


		public override Result Finish(bool aborted)
		{
			Result result = base.Finish(aborted);

			// Copies are only created when the base class finished normally and the tool was not
			// aborted. Any other result is passed back unchanged.
			if ((!aborted) && (result == Result.Done))
			{
				if ((mBaseObject == null) || (mTransformations.Count == 0))
				{
					return Result.Done;
				}

				// We have a last chance to perform modification:
				CalculateTransformations();

				AddCopies();

				document.ToolStack.Pop(Result.Done);
			}

			return result;
		}


		protected override Result TransferPoint(Vector3 point)
		{
			// A transferred point is stored but does not place anything. The copies depend only on
			// the options, and MouseDownResult always keeps the tool running.
			currentPoint = point;

			return MouseDownResult();
		}


		public override void SetStatusbarText()
		{
			Application.StatusbarText = ResourceHelper.GetString("mnuToolMultiCopy");
		}


		public override Result OnMouseEnter(object sender, EventArgs e, IViewMapGeo viewMap)
		{
			return Result.GoOn;
		}


		public override Result OnMouseLeave(object sender, EventArgs e, IViewMapGeo viewMap)
		{
			return Result.GoOn;
		}


		public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			UpdateCurrentFields(viewMap, e.X, e.Y);
			UpdateSnapInfo();

			// Apply the constraints:
			if (ToolConstraintStack != null)
			{
				// The point is constrained before it is shown, so the displayed coordinates are
				// the ones the active constraint allows.
				ToolConstraintStack.ConstrainPoint(this, ref currentPoint);
			}
			// We want to show the coordinates after the users pick:
			Application.SetCurrentCoordinates(currentPoint);

			SetStatusbarText();
			return Result.GoOn;
		}


		public override Result MouseDownResult()
		{
			return Result.GoOn;
		}


		///
		///<summary>
		///The start point in defined as insert point of the base object.
		///</summary>
		///
		public virtual Vector3 StartPoint
		{
			get { return mStartPoint; }
		}


		///
		///<summary>
		///Access to all current translations.
		///</summary>
		///
		public Vector3List Transformations
		{
			get { return mTransformations; }
		}


		//
		// Cursor
		//


		///
		///<summary>
		///Calculate the translations.
		///</summary>
		///
		public void UpdateCursor()
		{
			// The translations are rebuilt before the old cursor is cleared and the new one drawn,
			// so the preview matches the current options.
			CalculateTransformations();
			UpdateAllViews(ViewUpdateReason.ClearCursor);

			CursorMultiCopy cursor3d = cursor as CursorMultiCopy;
			if (cursor3d != null)
			{
				// Every 2D view manager gets its own cursor update, but only the first 3D one is
				// updated. Further 3D view managers are skipped.
				bool is3DDone = false;
				for(int i = 0; i < document.ViewManContainer.Count; i++)
				{
					ViewMan vm = document.ViewManContainer[i];
					if ((vm is ViewMan3D) && (is3DDone))
					{
						continue;
					}
					cursor3d.Update(vm);
					if (vm is ViewMan3D)
					{
						is3DDone = true;
					}
				}
			}

			UpdateAllViews(ViewUpdateReason.DrawCursor);
		}


		private void CalculateTransformations()
		{
			if (mToolOptions == null)
			{
				return;
			}

			// Ensure array count:
			if (mTransformations.Count > mToolOptions.NumberOfCopies)
			{
				mTransformations.RemoveRange(mToolOptions.NumberOfCopies, mTransformations.Count - mToolOptions.NumberOfCopies);
			}
			if (mTransformations.Count < mToolOptions.NumberOfCopies)
			{
				for (int i = mTransformations.Count; i < mToolOptions.NumberOfCopies; i++)
				{
					mTransformations.Add(new Vector3());
				}
			}

			// Translation for each level:
			Vector3 v1;
			// The per-copy level step is perpendicular to the copy plane: Z for the default and
			// Self planes, Y for Horizontal, X for Vertical.
			switch (mToolOptions.Plane)
			{
				default:
				{
					v1 = new Vector3(0.0, 0.0, mToolOptions.IncreaseLevel);
					break;
				}
				case PlaneType.Horizontal:
				{
					v1 = new Vector3(0.0, mToolOptions.IncreaseLevel, 0.0);
					break;
				}
				case PlaneType.Vertical:
				{
					v1 = new Vector3(mToolOptions.IncreaseLevel, 0.0, 0.0);
					break;
				}
				case PlaneType.Self:
				{
					v1 = new Vector3(0.0, 0.0, mToolOptions.IncreaseLevel);
					break;
				}
			}

			// Calculate parameters:
			double distance = 0.0;
			double angle = 0.0;
			double rotatez = 0.0;

			// The position accumulates across copies, so each copy is placed relative to the
			// previous one. Example: start (0,0,0), default plane, Direction0, Distance 2,
			// IncreaseDistance 1, IncreaseLevel 0.5 and three copies give distances 2, 3 and 4.
			// The positions are (2,0,0.5), (5,0,1.0) and (9,0,1.5).
			Vector3 position = new Vector3(mStartPoint);

			for (int i = 0; i < mTransformations.Count; i++)
			{
				if (i == 0)
				{
					// The first copy uses the base values. Its rotation is one IncreaseRotateZ
					// step, so with a step r the copies get r, 2r, 3r.
					distance = mToolOptions.Distance;
					angle = mToolOptions.Angle;
					rotatez = mToolOptions.IncreaseRotateZ;
					// Check clearance?
					if (mToolOptions.UseClearance)
					{
						// Clearance adds the object's extent along the copy direction, so the gap
						// is measured between the objects rather than between their origins.
						// Example: width 3, Distance 1 and Direction0 give a first step of 4.
						// Later copies keep this enlarged distance as the base that
						// IncreaseDistance adds to.
						double width = mBoundingBox.BoxMax.x - mBoundingBox.BoxMin.x;
						double length = mBoundingBox.BoxMax.y - mBoundingBox.BoxMin.y;
						double height = mBoundingBox.BoxMax.z - mBoundingBox.BoxMin.z;
						// User dimensions, when given, replace all three box extents.
						if (mToolOptions.UserDimensions != null)
						{
							width = mToolOptions.UserDimensions.x;
							length = mToolOptions.UserDimensions.y;
							height = mToolOptions.UserDimensions.z;
						}
						switch (mToolOptions.Plane)
						{
							default:
							{
								// Only angles near 90 or 270 degrees switch to the other extent.
								// Any other angle, such as 45 degrees, adds the width.
								if (Util.NearEqual(angle, Math.PI / 2.0) || Util.NearEqual(angle, Math.PI * 1.5))
								{
									distance = distance + length;
								}
								else
								{
									distance = distance + width;
								}
								break;
							}
							case PlaneType.Horizontal:
							{
								if (Util.NearEqual(angle, Math.PI / 2.0) || Util.NearEqual(angle, Math.PI * 1.5))
								{
									distance = distance + height;
								}
								else
								{
									distance = distance + width;
								}
								break;
							}
							case PlaneType.Vertical:
							{
								if (Util.NearEqual(angle, Math.PI / 2.0) || Util.NearEqual(angle, Math.PI * 1.5))
								{
									distance = distance + height;
								}
								else
								{
									distance = distance + length;
								}
								break;
							}
							case PlaneType.Self:
							{
								// In the Self plane, clearance adds nothing.
								break;
							}
						}
					}
					if (mToolOptions.UserNormal != null)
					{
						// The user normal is applied after the clearance check. The extent chosen
						// above therefore depends on the direction alone, not on the rotated
						// angle.
						angle = angle + mToolOptions.UserNormal.Angle + Math.PI / 2.0;
					}
				}
				else
				{
					distance = distance + mToolOptions.IncreaseDistance;
					// Each further copy turns the direction by IncreaseAngle. It also adds
					// IncreaseDistance to the step and one more rotation increment.
					angle = angle - mToolOptions.IncreaseAngle;		// clockwise
					rotatez = rotatez + mToolOptions.IncreaseRotateZ;
				}

				// Calculate translation:
				Vector3 v2;
				// The unit direction lies in the chosen plane, with the angle measured from the
				// plane's first axis. It matches the plane mapping used for the level step above.
				switch (mToolOptions.Plane)
				{
					default:
					{
						v2 = new Vector3(Util.Cos(angle), Util.Sin(angle), 0.0);
						break;
					}
					case PlaneType.Horizontal:
					{
						v2 = new Vector3(Util.Cos(angle), 0.0, Util.Sin(angle));
						break;
					}
					case PlaneType.Vertical:
					{
						v2 = new Vector3(0.0, Util.Cos(angle), Util.Sin(angle));
						break;
					}
					case PlaneType.Self:
					{
						v2 = new Vector3(Util.Cos(angle), Util.Sin(angle), 0.0);
						break;
					}
				}
				position.Translate(v2 * distance);
				// Add level increment:
				position.Translate(v1);

				// The rotation travels with the position in Tag. It is copied into the stored list
				// entry together with the coordinates.
				position.Tag = rotatez;
				mTransformations[i].CopyValuesFrom(position);
			}
		}


		private void AddCopies()
		{
			// Needs a base object and at least one position. The same check in Finish guards the
			// normal path.
			if ((mBaseObject == null) || (mTransformations.Count == 0))
			{
				return;
			}

			// First execute locks:
			bool viewMansDisabled = document.DisableAllViewMans(mBaseObject.ViewManUpdateFlags);

			try
			{
				// Check limits for all types and all base objects:
				foreach (KeyValuePair<Type,int> limit in Application.BaseObjectLimits)
				{
					// Each configured type limit is checked against the number of copies before
					// anything is inserted, so a limit failure happens before the undo entry is
					// opened.
					document.CheckBaseObjectLimit(limit.Key, true, mTransformations.Count);
				}

				// Do the modifications:
				document.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, ResourceHelper.GetString("strMultiCopy"), null, false);
				foreach (Vector3 world in mTransformations)
				{
					// A position without a double Tag is cloned without rotation.
					double angle = (world.Tag is double) ? (double)world.Tag : 0.0;
					document.CloneObject(mBaseObject, world - mStartPoint, angle, true);
				}
				document.DocUndoManager.CloseEntry();
			}
			catch (BaseUserException ex)
			{
				// User-facing errors, such as a failed limit check, are shown in a message box.
				// Any other exception is only logged.
				MessageBox.Show(ex.LocalizedUserMessage,
					undoText,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				Logging.Log(this, ex);
			}
			finally
			{
				// Release all locks:
				if (viewMansDisabled)
				{
					document.EnableAllViewMans(true);
				}
			}
		}


	}
}
