/*
 * Static entry points for the measuring commands, plus cleanup of measuring objects. Each
 * OnMeasuringHowNClick handler checks that the view is a graphic view with a document, then pushes
 * a new tool on that document's tool stack, chosen by measuring type or by tool class.
 * OnMeasuringRightClick opens the measuring properties dialog. MeasuringTool calls
 * RemoveExistingMeasuring before each new non-permanent measurement, on Finish, on deactivation
 * and before a document is written.
 */
namespace Brivelin.CyCore.Measuring
{
	using CyCore.Collections;
	using CyCore.Dockets;
	using CyCore.Dockets.ViewDocument;
	using CyGUI.Base;
	using CyGUI.Forms;
	using CyMath;
	using CyUtil;

	/// <summary>
	/// Helper Class
	/// </summary>
	public class Measuring
	{
		 /// <summary>
		/// Private constructor for avoiding "new:"
		/// </summary>
		private Measuring()
		{
		}

		#region Methods

		/// <summary>
		/// Distance measuring: a two-point line from click to click.
		/// </summary>
		public static void OnMeasuringHow1Click(IView activeView)
		{
			if ((activeView != null) && (activeView.IsGraphicView) && (activeView.Document != null))
			{
				MeasuringTool measuringTool = new MeasuringTool(activeView.Document, activeView.ActiveFoil, MeasuringType.Distance);
				activeView.Document.ToolStack.Push(measuringTool, true);
			}
		}

		public static void OnMeasuringHow2Click(IView activeView)
		{
			if ((activeView != null) && (activeView.IsGraphicView) && (activeView.Document != null))
			{
				MeasuringTool measuringTool = new MeasuringTool(activeView.Document, activeView.ActiveFoil, MeasuringType.LinePoint);
				activeView.Document.ToolStack.Push(measuringTool, true);
			}
		}

		public static void OnMeasuringHow3Click(IView activeView)
		{
			if ((activeView != null) && (activeView.IsGraphicView) && (activeView.Document != null))
			{
				// The polygon tool with its flag false; OnMeasuringHow5Click passes true.
				MeasuringToolPolygon measuringTool = new MeasuringToolPolygon(activeView.Document, activeView.ActiveFoil, false);
				activeView.Document.ToolStack.Push(measuringTool, true);
			}
		}

		public static void OnMeasuringHow4Click(IView activeView)
		{
			if ((activeView != null) && (activeView.IsGraphicView) && (activeView.Document != null))
			{
				MeasuringToolAngle measuringTool = new MeasuringToolAngle(activeView.Document, activeView.ActiveFoil);
				activeView.Document.ToolStack.Push(measuringTool, true);
			}
		}

		public static void OnMeasuringHow5Click(IView activeView)
		{
			if ((activeView != null) && (activeView.IsGraphicView) && (activeView.Document != null))
			{
				MeasuringToolPolygon measuringTool = new MeasuringToolPolygon(activeView.Document, activeView.ActiveFoil, true);
				activeView.Document.ToolStack.Push(measuringTool, true);
			}
		}
		
		public static void OnMeasuringRightClick(IView activeView)
		{
			// The registered properties for BMeasuring at index 0 are looked up, so the dialog
			// edits the object that MeasuringTool also looks up. If none is registered, an object
			// with constructor defaults is shown instead.
			MeasuringProperties props =
				(MeasuringProperties)Application.BaseProps.FindBaseProperties(
				typeof(BMeasuring), 0);
			if (props == null)
			{
				props = new MeasuringProperties();
			}
			props.ShowDialog();
		}

		public static void RemoveExistingMeasuring(Document document, IViewMap startViewMap, BFoil foil)
		{
			// disable all viewmans
			bool viewMansDisabled = document.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);

			try
			{
				BaseObjectCollList objectsToDelete = new BaseObjectCollList();

				// Every 2D view's foil is scanned; views whose map is not ViewMap2D are skipped.
				foreach (IView view in document.Views)
				{
					ViewMap2D viewMap2D = view.ViewMap as ViewMap2D;
					if (viewMap2D == null)
					{
						continue;
					}

					foreach (IBaseObject item in viewMap2D.ViewFoil.BaseObjectList)
					{
						// A list entry that is not a BaseObject makes this cast throw
						// InvalidCastException.
						BaseObject baseObject = (BaseObject)item;
						if (baseObject is BMeasuring)
						{
							objectsToDelete.Add(baseObject);
						}
					}
				}

				// Deletion happens after the loops so the foil lists are not changed while they
				// are being enumerated. UndoMode.None keeps the deletion off the undo stack,
				// matching how CreateMeasuring inserts these objects.
				document.Remove(objectsToDelete, Document.UndoMode.None);
			}
			finally
			{
				if (viewMansDisabled)
				{
					document.EnableAllViewMans(true);
				}
			}
		}

		#endregion

	}
}
