using System;

using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyUtil;
using Brivelin.CyCore.Collections;
using Brivelin.CyMath.Geo3D;

namespace Brivelin.CyCore
{
	/// <summary>
	/// Holds informations about a connection between two elements
	/// </summary>
	public class HookInformation : IHookInformation
	{
		/// <summary>
		/// Gets and sets the index of hooked point
		/// </summary>
		public int PointIndex { get; set; }

		/// <summary>
		/// Gets and sets the link to the view where the hook insert is done
		/// </summary>
		public ViewMapGeo ViewMap { get; set; }

		/// <summary>
		/// Gets and sets the object that set a hook
		/// </summary>
		public BaseObject BaseObject { get; set; }

		/// <summary>
		/// Gets and sets the geometric data of object
		/// </summary>
		public IGeo3D Geometry { get; set; }

        /// <summary>
        /// The Guid of the linked 3D hook
        /// </summary>
        public Guid Hook3DGuid { get; set; }

		/// <summary>
		/// Is this informatino for a 2d hook or 3d hook?
		/// 2d hook is indicated when the ViewMap is not null, i.e. if Is2DInformation is true
		/// </summary>
        public bool Is2DInformation { get; private set; }

		/// <summary>
		/// Stays empty for 3D hooks and when no 2D view manager is found.
		/// </summary>
		Vector2List m_HookPoints2D = new Vector2List();

		/// <summary>
		/// Constructor for 2d hook
		/// </summary>
		public HookInformation(ViewMap2D viewMap, BaseObject baseObject, IGeo3D geometry)
		{
			// A null view map marks a 3D-style hook but is still allowed here; only baseObject and
			// geometry are required.
			if (viewMap != null)
			{
				this.Is2DInformation = true;
			}

			if (baseObject == null)
			{
				throw new BaseArgumentNullException("baseObject");
			}

			if (geometry == null)
			{
				throw new BaseArgumentNullException("geometry");
			}

			this.ViewMap = viewMap;
			this.BaseObject = baseObject;
			this.Geometry = geometry;

			// Must come after ViewMap and Geometry are set, since the points are computed from
			// them.
			UpdateHookPoints2D();
		}

        /// <summary>
        /// Constructor for 3d hook
        /// </summary>
        public HookInformation(int pointIndex, Guid guid, BaseObject reshapeObj)
        {
            // Geometry stays null when reshapeObj is not IReshapeable, and no 2D points are
            // computed.
            this.Is2DInformation = false;
            this.PointIndex = pointIndex;
            this.Hook3DGuid = guid;
            this.BaseObject = reshapeObj;
            IReshapeable reshapeObject = reshapeObj as IReshapeable;
            if (reshapeObject != null)
            {
                this.Geometry = reshapeObject.GeometricData; 
            }
        }

		/// <summary>
		/// Recalculates the points in screen coordinates
		/// </summary>
		private void UpdateHookPoints2D()
		{
			ViewMap2D viewMap2D = this.ViewMap as ViewMap2D;
			if (viewMap2D == null)
			{
				return;
			}

			ViewMan2D viewMan = viewMap2D.ViewMan2D;
			if(viewMan == null)
			{
				return;
			}

			// Geometry types are tried in order; the first match wins and returns, and unknown
			// types add no points.
			Vector3 v = this.Geometry as Vector3;

			if (v != null)
			{
				m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(v)));
				return;
			}

			Line3 line = this.Geometry as Line3;

			if (line != null)
			{
				m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(line.p1)));
				m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(line.p2)));
				return;
			}

			Rect3 rect = this.Geometry as Rect3;
			if (rect != null)
			{
				// A rectangle yields eight points going round: corners with edge midpoints
				// between, starting and ending next to leftTop.
				Vector3 rb = rect.RightBottom;
				m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(rect.leftTop)));
                m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(rect.leftTop.MidPoint(rect.leftBottom))));
                m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(rect.leftBottom)));
                m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(rect.leftBottom.MidPoint(rb))));
                m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(rb)));
                m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(rb.MidPoint(rect.rightTop))));
                m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(rect.rightTop)));
                m_HookPoints2D.Add(new Vector2(viewMan.WCtoViewManC(rect.rightTop.MidPoint(rect.leftTop))));
				return;
			}

			Poly3 poly = this.Geometry as Poly3;

			if (poly != null)
			{
				// The whole polygon is converted at once, then each vertex added as one hook
				// point.
				foreach(var point in viewMan.WCtoViewManC(poly).Points)
				{
					m_HookPoints2D.Add(new Vector2(point));
				}
			}
		}

		/// <summary>
		/// Gets the hook points in screen coordinates
		/// </summary>
		public Vector2List HookPoints2D
		{
			get { return m_HookPoints2D; }
			set { m_HookPoints2D = value; }
		}
	}
}
