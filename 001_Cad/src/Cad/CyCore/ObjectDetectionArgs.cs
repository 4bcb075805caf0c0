using System;
using Cad.CyCore.Collections;
using Cad.CyGUI;
using Cad.CyMath;
using Cad.CyVisu.Public;

namespace Cad.CyCore
{
	/// <summary>
	/// Parameter collection for object detection via methods such as <see cref="ViewMap2D.PickObject"/>.
	/// </summary>
	public class ObjectDetectionArgs
	{
		//--- Private Fields ---

		private ObjectTypeFilter typeFilter;
		private BaseObjectCollList includeFoils;
		private BFoil activeFoil;
		private Vector3 hitPosition;
		/// <summary>
		/// Default hit radius in drawing units; Reset restores the same value, so the two must stay
		/// equal.
		/// </summary>
		private double hitRadius = 0.05;
		private ISceneNode ignoreNode;

		//--- Constructor ---

		/// <summary>
		/// Initializes a new <see cref="ObjectDetectionArgs"/> object.
		/// </summary>
		public ObjectDetectionArgs()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="ObjectDetectionArgs"/> object.
		/// </summary>
		/// <param name="includeTypes">
		/// If not empty, the detection is filtered on these types.
		/// </param>
		public ObjectDetectionArgs(TypeList includeTypes)
		{
			// The list is kept by reference, so later changes to it alter this filter.
			typeFilter = new ObjectTypeFilter(includeTypes);
		}

		//--- Public Properties ---

		/// <summary>
		/// List of types of which <see cref="BaseObject"/>s are to be detected.
		/// </summary>
		public TypeList IncludeTypes
		{
			get
			{
				if (typeFilter == null)
				{
					// Getters create the filter lazily so callers can fill lists without a null
					// check.
					typeFilter = new ObjectTypeFilter();
				}
				return typeFilter.IncludeTypes;
			}
		}

		/// <summary>
		/// Determines whether any types of which <see cref="BaseObject"/>s are to be detected are defined.
		/// </summary>
		public bool HasIncludeTypes
		{
			get { return typeFilter != null && typeFilter.HasIncludeTypes; }
		}

		/// <summary>
		/// List of types of which <see cref="BaseObject"/>s are to be ignored.
		/// </summary>
		public TypeList IgnoreTypes
		{
			get
			{
				if (typeFilter == null)
				{
					typeFilter = new ObjectTypeFilter();
				}
				return typeFilter.IgnoreTypes;
			}
		}

		/// <summary>
		/// Determines whether any types of which <see cref="BaseObject"/>s are to be ignored are defined.
		/// </summary>
		public bool HasIgnoreTypes
		{
			get { return typeFilter != null && typeFilter.HasIgnoreTypes; }
		}

		/// <summary>
		/// Indicates whether to check base types.
		/// Default value is 'true', hence <see cref="IncludeTypes"/> and <see cref="IgnoreTypes"/> are matched including these types'
		/// base types.
		/// </summary>
		public bool CheckBaseTypes
		{
			get
			{
				if (typeFilter == null)
				{
					typeFilter = new ObjectTypeFilter();
				}
				return typeFilter.CheckBaseTypes;
			}
			set
			{
				if (typeFilter == null)
				{
					typeFilter = new ObjectTypeFilter();
				}
				typeFilter.CheckBaseTypes = value;
			}
		}

		/// <summary>
		/// Gets or sets the current active <see cref="BFoil"/>, i.e. the <see cref="BView"/> or <see cref="BModelFoil"/> that is currently active.
		/// If set, only the <see cref="BaseObject"/>s located in this <see cref="BFoil"/> are to be detected.
		/// </summary>
		public BFoil ActiveFoil
		{
			get { return activeFoil; }
			set { activeFoil = value; }
		}

		/// <summary>
		/// List of the foils from which <see cref="BaseObject"/>s are to be detected.
		/// </summary>
		public BaseObjectCollList IncludeFoils
		{
			get
			{
				if (includeFoils == null)
				{
					includeFoils = new BaseObjectCollList();
				}
				return includeFoils;
			}
		}

		/// <summary>
		/// Determines whether any foils are defined from which <see cref="BaseObject"/>s are to be detected.
		/// </summary>
		public bool HasIncludeFoils
		{
			get { return includeFoils != null && includeFoils.Count > 0; }
		}

		/// <summary>
		/// Property is set by <see cref="ViewMap2D.PickObject"/> call.
		/// </summary>
		public Vector3 HitPosition
		{
			get
			{
				// Created on first read, so the Vector3 instance handed out stays the same until
				// Reset zeroes it in place.
				if (hitPosition == null)
				{
					hitPosition = new Vector3();
				}
				return hitPosition;
			}
		}

		/// <summary>
		/// Gets or sets the hit radius to be used in unit units [UU].
		/// </summary>
		public double HitRadius
		{
			get { return hitRadius; }
			set { hitRadius = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="ISceneNode"/> to be ignored.
		/// This feature is used within <see cref="IToolAction"/>s to prevent a tool's tool editor graphics from being detected.
		/// </summary>
		public ISceneNode IgnoreNode
		{
			get { return ignoreNode; }
			set { ignoreNode = value; }
		}

		/// <summary>
		/// Determines whether a given <see cref="BaseObject"/> meets the detection criteria.
		/// </summary>
		/// <param name="baseObject">The <see cref="BaseObject"/> to be tested.</param>
		/// <returns>Whether the given <see cref="BaseObject"/> meets the detection criteria.</returns>
		public bool Matches(BaseObject baseObject)
		{
			if (baseObject == null)
			{
				return false;
			}

			// Objects in a BView pass the ActiveFoil filter whatever foil is active.
			if ((!(baseObject.Foil is BView) && activeFoil != null && activeFoil != baseObject.Foil) ||	// ActiveFoil filter
				(HasIncludeFoils && !includeFoils.Contains(baseObject.Foil)))	// IncludeFoils filter
			{
				return false;
			}

			// With no filter, every object in the allowed foils matches.
			return typeFilter == null || typeFilter.Matches(baseObject);
		}

		/// <summary>
		/// Update objects hit radius.
		/// </summary>
		/// <param name="viewMap">The view map to be used.</param>
		public void UpdateHitRadius(ViewMap2D viewMap)
		{
			// Converts the pixel selection radius to drawing units by measuring two device points,
			// e.g. a 5-pixel radius at 0.01 units per pixel gives 0.05.
			Vector2 center = viewMap.DCtoViewManC(new System.Drawing.Point(0, 0));
			Vector2 point = viewMap.DCtoViewManC(new System.Drawing.Point(Application.Settings.Selection.SelectionRadius, 0));

			hitRadius = center.GetDistanceTo(point);
		}

		/// <summary>
		/// Resets all arguments.
		/// Typically used before doing a new detection.
		/// </summary>
		public void Reset()
		{
			if (typeFilter != null)
			{
				typeFilter.CheckBaseTypes = true;
				// Lists are cleared rather than dropped, so references held by callers stay valid.
				if (typeFilter.HasIgnoreTypes)
				{
					typeFilter.IgnoreTypes.Clear();
				}
				if (typeFilter.HasIncludeTypes)
				{
					typeFilter.IncludeTypes.Clear();
				}
			}
			if (includeFoils != null)
			{
				includeFoils.Clear();
			}
			activeFoil = null;
			if (hitPosition != null)
			{
				// Zeroed in place for the same reason, keeping any reference obtained from
				// HitPosition.
				hitPosition.CopyValuesFrom(Vector3.zeroVector);
			}
			hitRadius = 0.05;
			ignoreNode = null;
		}
	}
}
