/*
 * Shows the cursor in 3D views as a crosswire built from 3D lines, sized by the constructor's
 * value (0.5 unless given). Each Draw3D clears the previous lines, rebuilds the crosswire at the
 * pointer and hands it to the 3D view map; other kinds of view receive nothing.
 */
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.MiveTro;


namespace Cad.CyCore.Cursors {
  public class CursorCrossWire3D : Cursor {
    #region Constructors

    public CursorCrossWire3D( Tool tool, double sizeCrosswire3D = DefaultSizeCrosswire3D ) : base( tool ) {
      SizeCrosswire3D = sizeCrosswire3D;
      CreateDefaultCursor3D();
    }

    private const double DefaultSizeCrosswire3D = 0.5;

    #endregion

    #region Drawing

    public override void Draw3D( IViewMapGeo viewMap, Vector3 point ) {
      visuObject.Lines3D.Clear();
      DrawCrosswire3D( point, null );
      ViewMap3D viewMap3D = viewMap as ViewMap3D;
      if ( viewMap3D != null ) {
        viewMap3D.AddVisuObject( visuObject );
      }
    }

    #endregion
  }
}
