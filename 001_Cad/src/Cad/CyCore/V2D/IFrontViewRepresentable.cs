/*
 * Contract for objects shown in a front view. It builds a display item list for a given front-view
 * manager and exposes display bounds, measure items, the insertion object, plane name, view foil,
 * anchor points and measure intersection lines.
 */
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyCore.Graphics2D;
using System.Collections.Generic;

namespace Cad.CyCore.V2D
{
  public interface IFrontViewRepresentable
  {
    #region Public Methods

    List<FrontViewDisplayItem> GetDisplayList( ViewManFrontView viewMan );

    #endregion

    #region Public Properties

    BBox3 DisplaySize { get; }

    List<MeasureDisplayItem> MeasureDisplayList { get; }

    BaseObject InsertionObject { get; set;}

    string PlaneName { get; }
	
		BViewFront2D ViewFoil { get; set; }

		Vector3List AnchorPoints { get; }

		Line3List MeasureIntersectionLines { get; }

		#endregion
	}

}
