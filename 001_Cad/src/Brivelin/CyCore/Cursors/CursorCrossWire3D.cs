namespace Brivelin.CyCore.Cursors
{
	#region Using directives

	using Brivelin.CyCore.Tools;
	using Brivelin.CyMath;

	#endregion Using directives

	///------------------------------------------------------------------------------------
	/// <summary>This may be used to visualize 3D - coordinates in space or to
	/// support 3D - sketching.</summary>
	///------------------------------------------------------------------------------------
	public class CursorCrossWire3D : Cursor
	{
		#region Fields

		/// <summary>Default size of the cross.</summary>
		private const double DefaultSizeCrosswire3D = 0.5;

		#endregion Fields

		#region Constructors

		///------------------------------------------------------------------------------------
		/// <summary>Default constructor.</summary>
		/// <param name="tool">            The cursors corresponding visu-object.</param>
		/// <param name="sizeCrosswire3D"> Size of the crosswire.</param>
		///------------------------------------------------------------------------------------
		public CursorCrossWire3D(Tool tool, double sizeCrosswire3D = 0.50) : base(tool)
		{
			SizeCrosswire3D = sizeCrosswire3D;
			CreateDefaultCursor3D();
		} // CursorCrossWire3D

		#endregion Constructors

		#region Public overwritten methods

		///-------------------------------------------------------------------------------------------------
		/// <summary>Draw 3D</summary>
		/// <param name="viewMap">A CyCo.View.ViewMap (3D) that processes the point.</param>
		/// <param name="point">  The 3D-point that defines the position of the cross.</param>
		///-------------------------------------------------------------------------------------------------
		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			// Cleared on every draw so the crosses of earlier positions do not pile up.
			visuObject.Lines3D.Clear();
			DrawCrosswire3D(point, null);
			var viewMap3D = viewMap as ViewMap3D;
			// The lines are built for any view map, but only a ViewMap3D receives the visual
			// object.
			viewMap3D?.AddVisuObject(visuObject);
		} // Draw3D

		#endregion Public overwritten methods
	} // class CursorCrossWire3D
} // namespace Brivelin.CyCore.Cursors
