using System;
using System.Windows;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Collections;
using Cad.CyCore.UndoRedo;
using Cad.CyMath;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// Class to hold the dynamic view point parameter data
	/// </summary>
	public class ToolPOVData : CyDialogData, ICyDialogPageProvider,
	                            ICyDialogDefaultsProvider
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ToolPOVData() : base()
		{
			// Defaults used when no settings are loaded: eye height 1.75, no angle, perspective
			// view, field of view of a quarter pi (45 degrees).
			height = 1.75;
			angle = 0.0;
			ortho = false;
			fieldOfView = Math.PI * 0.25;
			viewMaps = new ViewMapCollList();
			targetViewMap = null;
			updateAll = false;
		}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		/// <param name="source">The ToolPOVData to copy from</param>
		/// <exception cref="BaseArgumentNullException">If source is null</exception>
		public ToolPOVData(ToolPOVData source) : base(source)
		{
			if (source == null)
				throw new BaseArgumentNullException("source");

			height = source.height;
			angle = source.angle;
			ortho = source.ortho;
			fieldOfView = source.fieldOfView;
			// The view map list is cloned so that editing the copy does not change the source; the
			// target view map is shared by reference.
			viewMaps = (ViewMapCollList)(source.viewMaps.Clone());
			targetViewMap = source.targetViewMap;
			updateAll = source.updateAll;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clones the ToolPOVData object
		/// </summary>
		/// <returns>A clone instance of the source ToolPOVData</returns>
		public override object Clone()
		{
			return new ToolPOVData(this);
		}

		/// <summary>
		/// Copies all data values of this CyDialogData to another.
		/// </summary>
		/// <param name="destination">
		/// The CyDialogData object to copy to.
		/// </param>
		/// <exception cref="BaseArgumentNullException">
		/// If the argument is null.
		/// </exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null) throw new
				                       BaseArgumentNullException("destination");

			// Copying onto itself would only clone the list again, so it returns early.
			if (destination == this) return;

			// A destination of another CyDialogData type is left unchanged and no error is raised.
			ToolPOVData dest = destination as ToolPOVData;
			if (dest != null)
			{
				dest.height = this.height;
				dest.angle = this.angle;
				dest.ortho = this.ortho;
				dest.fieldOfView = this.fieldOfView;
				dest.viewMaps = (ViewMapCollList)(this.viewMaps.Clone());
				dest.targetViewMap = this.targetViewMap;
				dest.updateAll = this.updateAll;
			}
		}
		
		/// <summary>
		/// Adds all pages of this dialog data source to the CyDialogPageCollection.
		/// </summary>
		/// <param name="args">The arguments for this event.</param>		
		/// <returns>True if pages had been added succesfully, otherwise false.</returns>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			// A null argument adds no page and reports failure to the caller.
			if (args == null) return false;
			
			// Create page and add to page container
			ToolPOVDataPage page = new ToolPOVDataPage();
			page.SetDataReference(this);
			page.ListImage = ResourceHelper.LoadBitmap("imgViewPoints32");
			page.TreeImage = ResourceHelper.LoadBitmap("imgViewPoints16");
			// The page goes under the parent node when one is given, otherwise at the top level of
			// the container.
			if (args.ParentPageNode != null)
				args.ParentPageNode.PageNodes.Add(page);
			else
				args.PageContainer.PageNodes.Add(page);
			
			return true;
		}

		/// <summary>
		/// Reads all values from the config category to the data object
		/// </summary>
		/// <param name="eventArgs">The event args to read from / write to</param>
		/// <returns>True if reading succeeded, otherwise false</returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			bool retval = true;
			// eventArgs itself must not be null; only a missing category is handled.
			CyConfigCategory config = eventArgs.ConfigCategory;
			if (config != null)
			{
				CyConfigOption opt;
				
				// Height
				opt = config.Options["Height"];
				// A missing option makes the result false but keeps the current value; a null
				// value falls back to the constructor default.
				if (opt == null) retval = false;
				else height = (opt.Value != null) ? (double)opt.Value : 1.75;
				
				// Angle
				opt = config.Options["Angle"];
				if (opt == null) retval = false;
				else angle = (opt.Value != null) ? (double)opt.Value : 0.0;
				
				// FieldOfView (angle of view)
				opt = config.Options["FieldOfView"];
				if (opt == null) retval = false;
				else fieldOfView = (opt.Value != null) ? (double)opt.Value : Math.PI * 0.25;
				
				// Ortho
				opt = config.Options["Ortho"];
				// The remaining options are still read after one fails, so as many values as
				// possible are loaded.
				if (opt == null) retval = false;
				else ortho = (opt.Value != null) ? (bool)opt.Value : false;
			}
			else
				retval = false;
				
			return retval;
		}

		/// <summary>
		/// Writes all values of the data object to the config category
		/// </summary>
		/// <param name="eventArgs">The event args to read from / write to</param>
		/// <returns>True if writing succeeded, otherwise false</returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// The result only reflects whether PersistChanges succeeded; options skipped above do
			// not make it false.
			bool retval = true;
			CyConfigCategory config = eventArgs.ConfigCategory;
			if (config != null)
			{
				CyConfigOption opt;
				
				// Height
				opt = config.Options["Height",true];
				// An option whose current value is null is not written, even though the second
				// index argument is passed as true.
				if (opt != null && opt.Value != null)
					opt.Value = height;
				
				// Angle
				opt = config.Options["Angle",true];
				if (opt != null && opt.Value != null)
					opt.Value = angle;
				
				// FieldOfView (angle of view)
				opt = config.Options["FieldOfView",true];
				if (opt != null && opt.Value != null)
					opt.Value = fieldOfView;
				
				// Ortho
				opt = config.Options["Ortho",true];
				if (opt != null && opt.Value != null)
					opt.Value = ortho;

				// Changes are persisted once after all four options have been set.
				retval = config.Configuration.PersistChanges();
			}
			else
				retval = false;
			
			return retval;
		}

		#endregion
		#region Properties

		public double Height { get { return height; } set { height = value; } }
		public double Angle { get { return angle; } set { angle = value; } }
		public double FieldOfView { get { return fieldOfView; } set { fieldOfView = value; } }
		public bool Ortho { get { return ortho; } set { ortho = value; } }
		public ViewMapCollList ViewMaps { get { return viewMaps; } set { viewMaps = value; } }
		/// <summary>
		/// Shared by reference in copies, not cloned like ViewMaps.
		/// </summary>
		public IViewMap TargetViewMap	{ get { return targetViewMap; } set { targetViewMap = value; } }
		public bool UpdateAll { get { return updateAll; } set { updateAll = value; } }

		#endregion

		#region Fields

		// height, angle, fieldOfView
		double height;
		double angle;
		bool ortho;
		double fieldOfView;
		ViewMapCollList viewMaps;
		IViewMap targetViewMap;
		// True, if all points are to be updated, false otherwise
		bool updateAll;

		#endregion
	}
}
