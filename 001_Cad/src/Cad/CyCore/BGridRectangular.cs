namespace Cad.CyCore
{
	using System;
	using Cad.CyCore.Settings;
	using Cad.CyCore.V2D;
	using Cad.CyGUI;
	using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
	using Cad.CyGUI.Base;
	using Cad.CyMath;
	using System.Runtime.Serialization;

	/// <summary>
	/// Represents a rectangular shaped grid in a <see cref="ViewMap2D"/>
	/// </summary>
	[Serializable]
	public class BGridRectangular : BaseObject
	{
		#region IDisposable

		/// <summary>Flag: Has Dispose already been called?</summary>
		private bool isdisposed = false;

		#endregion

		#region Member Variables

		/// <summary>Grid enabled?</summary>
		protected bool enabled;

		/// <summary>Grid's origin.</summary>
		protected Vector3 origin;

		/// <summary>Grid's distance in x-direction.</summary>
		protected double distX;

		/// <summary>Grid's distance in y-direction.</summary>
		protected double distY;

		#endregion

		/// <summary>
		/// Constructs a new <see cref="BGridRectangular"/>.
		/// The grid origin is set to (0, 0, 0).
		/// </summary>
		/// <param name="doc"><see cref="Document"/> where the object should be inserted.</param>
		/// <param name="gridDistX">Grid's distance in x-direction.</param>
		/// <param name="gridDistY">Grid's distance in y-direction.</param>
		public BGridRectangular(Document doc, double gridDistX, double gridDistY)
			: this(doc, Vector3.zeroVector, gridDistX, gridDistY)
		{
		} // BGridRectangular(Document, Double, Double)

		/// <summary>
		/// Constructs a new <see cref="BGridRectangular"/>.
		/// </summary>
		/// <param name="doc"><see cref="Document"/> where the object should be inserted.</param>
		/// <param name="gridOrigin">Grid's origin.</param>
		/// <param name="gridDistX">Grid's distance in x-direction.</param>
		/// <param name="gridDistY">Grid's distance in y-direction.</param>
		public BGridRectangular(Document doc,
								Vector3 gridOrigin,
								double gridDistX,
								double gridDistY)
			: base(doc)
		{
			GridSettings settingsGrid = Application.Settings.Grid;
			// Without grid settings the grid starts enabled and does not follow later changes to
			// them.
			enabled = settingsGrid?.Enabled ?? true;

			origin = new Vector3(gridOrigin);
			distX = gridDistX;
			distY = gridDistY;

			// Each constructor subscribes to the shared settings; only Dispose(true) unsubscribes,
			// and until then the settings object keeps this grid reachable.
			if (settingsGrid != null)
				settingsGrid.AppliedToObject += GridSettings_AppliedToObject;
		} // BGridRectangular(Document, Vector3, Double, Double)

		public BGridRectangular(BGridRectangular source)
			: base(source)
		{
			enabled = source.enabled;

			origin = new Vector3(source.origin);
			distX = source.distX;
			distY = source.distY;

			GridSettings settingsGrid = Application.Settings.Grid;

			if (settingsGrid != null)
				settingsGrid.AppliedToObject += GridSettings_AppliedToObject;
		} // BGridRectangular(BGridRectangular)

		protected BGridRectangular(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			enabled = (bool)info.GetValue("enabled", typeof(bool));
			
			origin = (Vector3)info.GetValue("origin", typeof(Vector3));
			distX = (double)info.GetValue("distX", typeof(double));
			distY = (double)info.GetValue("distY", typeof(double));

			GridSettings settingsGrid = Application.Settings.Grid;

			if (settingsGrid != null)
				settingsGrid.AppliedToObject += GridSettings_AppliedToObject;
		} // BGridRectangular(SerializationInfo, StreamingContext)

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (!isdisposed)
				{
					if (disposing)
					{
						// obtain the global settings
						GridSettings settingsGrid = Application.Settings.Grid;

						if (settingsGrid != null)
							settingsGrid.AppliedToObject -= GridSettings_AppliedToObject;
					}

					isdisposed = true;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		} // Dispose(Boolean)

		/// <summary>
		/// Determines whether or not the <see cref="BGridRectangular"/> object supports the
		/// given <paramref name="modifications"/>.
		/// Always <see langword="false"/>.
		/// </summary>
		/// <param name="modifications"><see cref="Modifications"/> to test for.</param>
		/// <returns><see langword="true"/> if the object supports the given modifications; <see langword="false"/> otherwise.</returns>
		public override bool IsMutableBy(Modifications modifications)
		{
			return false;
		} // IsMutableBy(Modifications)

		/// <summary>
		/// Does nothing on purpose, so changes to the object do not recompute the grid.
		/// </summary>
		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{			
		} // UpdateModified(BaseObjectEventArgs)

		public override void Insert2DRep(ViewMan2D viewMan)
		{
			if (!enabled)
				return;

			// No grid is drawn in section views, and none in 3D.
			if (viewMan is ViewManSection)
				return;

			V2DGridRectangular v2dGrid = new V2DGridRectangular(
				new Vector2(viewMan.WCtoViewManC(origin)),
				distX, distY,
				MarkerProperties.Default,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable |
				V2DObjectBehaviorFlags.Snapable | V2DObjectBehaviorFlags.Infinite |
				V2DObjectBehaviorFlags.SupportObject);

			viewMan.InsertV2DObject(this, v2dGrid);
		} // Insert2DRep(ViewMan2D)

		public override void Insert3DRep(ViewMan3D viewMan)
		{
		} // Insert3DRep(ViewMan3D)

		public override object Clone()
		{
			return new BGridRectangular(this) { objectGuid = Guid.NewGuid() };
		} // Clone()

		public override object CloneUndo()
		{
			return new BGridRectangular(this);
		} // CloneUndo()

		public override string GetTypeName(TypeNameCase nameCase)
		{
			if (nameCase == TypeNameCase.Singular)
				return ResourceHelper.GetString("strGridUndoText");

			return base.GetTypeName(nameCase);
		} // GetTypeName(TypeNameCase)

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("enabled", enabled);

			info.AddValue("origin", origin);
			info.AddValue("distX", distX);
			info.AddValue("distY", distY);
		} // GetObjectData(SerializationInfo, StreamingContext)

		private void GridSettings_AppliedToObject(object sender, CyUpdateDialogEventArgs e)
		{
			GridSettings settingsGrid = sender as GridSettings;

			if (settingsGrid != null && !SameSettings(settingsGrid))
			{
				// Removed from the views before the values change and put back after, so the views
				// never show the old grid with the new values.
				objectDocument.ViewManRemove(this, true);

				enabled = settingsGrid.Enabled;
				// Only one size is taken from the settings, so the spacing becomes square and the
				// origin stays as it was.
				distX = Util.Round(settingsGrid.GridSize);
				distY = distX;

				objectDocument.ViewManInsert(this, true);
			}
		} // GridSettings_AppliedToObject(Object, CyUpdateDialogEventArgs)

		/// <summary>
		/// Checks whether or not this grid's settings are the same as in <paramref name="gridSettings"/>.
		/// </summary>
		/// <param name="gridSettings">New grid settings.</param>
		/// <returns><see langword="true"/> if the settings are the same; <see langword="false"/> otherwise.</returns>
		private bool SameSettings(GridSettings gridSettings)
		{
			// Rounded here as in the handler, so the same setting is judged equal and does not
			// redraw the grid.
			double size = Util.Round(gridSettings.GridSize);

			return enabled == gridSettings.Enabled &&
				   Util.NearEqual(distX, size);
		} // SameSettings(GridSettings)
	} // BGridRectangular
} // Cad.CyCore
