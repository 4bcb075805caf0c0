using System;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;

namespace Cad.CyCore
{
	/// <summary>
	/// Holds the results of a snapping procedure.
	/// </summary>
	public class SnapInfo : Cad.CyCore.Collections.SnapDataList
	{
		private ViewMapGeo viewMap_;
		private Vector2 point2D_;
		private ISceneNodeList ignoreObjects_;
		private bool snappedOnObject;

		/// <summary>
		/// Contains current view that has focus
		/// information for the current 
		/// instance must be related to.
		/// </summary>
		/// <value>The view map.</value>
		public ViewMapGeo ViewMap
		{
			get { return viewMap_; }
			// Null is ignored, so an existing view map cannot be cleared through this setter.
			set { if ( value != null) 
				viewMap_ = value; }
		}
		
		/// <summary>
		/// Contains the point in device coordinates
		/// for which snapping procedure is performed.
		/// </summary>
		/// <value>The point2 D.</value>
		public Vector2 Point2D
		{
			get { return point2D_; }
			set { if ( value != null) 
				point2D_ = value; }
		}
		
		/// <summary>
		/// Contains special scene nodes which should be ignored 
		/// during snapping.
		/// If you want that the SnappingEngine ignores special
		/// scene nodes you have to add 
		/// before initiating the snapping procedure.
		/// </summary>
		/// <value>The ignore objects.</value>
		public ISceneNodeList IgnoreObjects
		{
			get 
			{
				// Created lazily on first access so callers can add nodes without checking for
				// null; the list is never replaced afterwards.
				if ( ignoreObjects_ == null)
				{
					ignoreObjects_ = new SceneNodeList();
				}
					
				return ignoreObjects_; 
			}
		}
		
		/// <summary>
		/// This helper flag indicates the status of snapping procedure.
		/// You can test this flag to check whether the snapping procedure
		/// succeeded or not.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [snapped on object]; otherwise, <c>false</c>.
		/// </value>
		public bool SnappedOnObject
		{
			get { return snappedOnObject; }
			set { snappedOnObject = value; }
		}
		
		/// <summary>
		/// Determines whether the specified snap type contains snap type.
		/// </summary>
		/// <param name="snapType">Type of the snap.</param>
		/// <returns>
		/// 	<c>true</c> if the specified snap type contains snap type; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsSnapType( SnapData.SnapType snapType)
		{
			if ( Count == 0)
				return false;

			// Null entries are skipped; the first entry of the requested type in list order
			// decides the result.
			foreach ( SnapData snapData in this)
			{
				if ( snapData != null && snapData.Type == snapType)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the type of the snap data.
		/// </summary>
		/// <param name="snapType">Type of the snap.</param>
		/// <returns></returns>
		public SnapData GetSnapData( SnapData.SnapType snapType)
		{
			if ( Count == 0)
				return null;

			// Returns the first match in list order, so if the list is sorted by distance this is
			// the nearest snap of that type.
			foreach ( SnapData snapData in this)
			{
				if ( snapData != null && snapData.Type == snapType)
					return snapData;
			}

			return null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapInfo"/> class.
		/// </summary>
		public SnapInfo()
		{
		}
	}
}
