/*
 * Turns menu clicks into guide-creation tools: each click handler first checks that the active
 * view is a graphic view with a document, then builds a tool for the active foil and pushes it
 * onto that document's tool stack. Line handlers pick a GuideLineType and choose Range extension
 * when the parent key is "GuideRange", otherwise Infinite. Rectangle, circle, arc and ellipse
 * handlers build a GuideElementTool but push only its InputTool. 3D handlers push a GuideTool3D,
 * and the plane-based modes push a ToolChoosePlane right after it. Right-click handlers open the
 * dialog of the shared BGuide properties.
 */
using System;
using System.Text;

using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyVisu;
using Cad.CyCore.Tools;
using Cad.CyCore.Resources;
using Cad.MiveTro.Guides;
using Cad.MiveTro.Tools;

namespace Cad.CyCore.Guides
{
	/// <summary>
	/// Summary description for Guides.
	/// </summary>
	public class Guides
	{
		/// <summary>
		/// The private constructor means the class cannot be instantiated from outside; it is used
		/// only through its static handlers.
		/// </summary>
		private Guides()
		{
		}
		
		/// <summary>
		/// Vertical guide line. parentKey must not be null, because CompareTo is called on it
		/// directly and would throw before any tool is built.
		/// </summary>
		public static void OnGuideHow1Click(Cad.CyCore.IView activeView, string parentKey)
		{
			// The && chain short-circuits, so a null view is never dereferenced. A non-graphic
			// view or a view without a document makes the click do nothing.
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				// Infinite is the default extension, so every parent key other than "GuideRange"
				// produces unbounded guide lines.
				GuideLineExtensionType extType = GuideLineExtensionType.Infinite;
				// CompareTo returns 0 only for an equal string. For example, "GuideRange" gives
				// Range, while "Guide" or "guiderange" keeps Infinite.
				if(parentKey.CompareTo("GuideRange") == 0)
					extType = GuideLineExtensionType.Range;
				
				// The tool works on the view's active foil and receives the localized
				// "strGuideLine" text as its undo text.
				GuideLineTool tool = new GuideLineTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"), extType, GuideLineType.Vertical);
				activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// Same flow as OnGuideHow1Click; only the line type differs, here Horizontal.
		/// </summary>
		public static void OnGuideHow2Click(Cad.CyCore.IView activeView, string parentKey)
		{				
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				GuideLineExtensionType extType = GuideLineExtensionType.Infinite;
				if(parentKey.CompareTo("GuideRange") == 0)
					extType = GuideLineExtensionType.Range;
				
				GuideLineTool tool = new GuideLineTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"), extType, GuideLineType.Horizontal);
				activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// Same flow with a UserDefined line type.
		/// </summary>
		public static void OnGuideHow3Click(Cad.CyCore.IView activeView, string parentKey)
		{				
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				GuideLineExtensionType extType = GuideLineExtensionType.Infinite;
				if(parentKey.CompareTo("GuideRange") == 0)
					extType = GuideLineExtensionType.Range;
				
				GuideLineTool tool = new GuideLineTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"), extType, GuideLineType.UserDefined);
				activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// Same flow with a Perpendicular line type.
		/// </summary>
		public static void OnGuideHow4Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				GuideLineExtensionType extType = GuideLineExtensionType.Infinite;
				if(parentKey.CompareTo("GuideRange") == 0)
					extType = GuideLineExtensionType.Range;
				
				GuideLineTool tool = new GuideLineTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"), extType, GuideLineType.Perpendicular);
				activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// Same flow with an Angular line type.
		/// </summary>
		public static void OnGuideHow5Click(Cad.CyCore.IView activeView, string parentKey)
		{			
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				GuideLineExtensionType extType = GuideLineExtensionType.Infinite;
				if(parentKey.CompareTo("GuideRange") == 0)
					extType = GuideLineExtensionType.Range;
				
				GuideLineTool tool = new GuideLineTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"), extType, GuideLineType.Angular);
				activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// Same flow with a Parallel line type.
		/// </summary>
		public static void OnGuideHow6Click(Cad.CyCore.IView activeView, string parentKey)
		{
		if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				GuideLineExtensionType extType = GuideLineExtensionType.Infinite;
				if(parentKey.CompareTo("GuideRange") == 0)
					extType = GuideLineExtensionType.Range;
				
				GuideLineTool tool = new GuideLineTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"), extType, GuideLineType.Parallel);
				activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// Same flow with a Central line type.
		/// </summary>
		public static void OnGuideHow7Click(Cad.CyCore.IView activeView, string parentKey)
		{
		if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				GuideLineExtensionType extType = GuideLineExtensionType.Infinite;
				if(parentKey.CompareTo("GuideRange") == 0)
					extType = GuideLineExtensionType.Range;
				
				GuideLineTool tool = new GuideLineTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"), extType, GuideLineType.Central);
				activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// Same flow with a ParallelDistance line type.
		/// </summary>
		public static void OnGuideHow8Click(Cad.CyCore.IView activeView, string parentKey)
		{
		if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				GuideLineExtensionType extType = GuideLineExtensionType.Infinite;
				if(parentKey.CompareTo("GuideRange") == 0)
					extType = GuideLineExtensionType.Range;
				
			GuideLineTool tool = new GuideLineTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"), extType, GuideLineType.ParallelDistance);
			activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// Builds a GuideLineMultiTool, which takes no line type or extension. parentKey is ignored
		/// here, so "GuideRange" has no effect.
		/// </summary>
		public static void OnGuideHow9Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				
				GuideLineMultiTool tool = new GuideLineMultiTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strGuideLine"));
				activeView.Document.ToolStack.Push(tool, true);
			}			
		}

		/// <summary>
		/// Rectangle guide element. It uses the GuideElementTool constructor without a guide type
		/// or input mode, unlike the circle, arc and ellipse handlers below.
		/// </summary>
		public static void OnGuideRectHow1Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				/// Create and execute a tool
				GuideElementTool tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"));
				
				// Only the InputTool is pushed, never the GuideElementTool itself. When InputTool
				// is null, the click has no visible effect and the element tool is simply dropped.
				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}
		
		/// <summary>
		/// Circle guide whose input mode is TwoPointsDiameter. The push flow matches the rectangle
		/// handler.
		/// </summary>
		public static void OnGuideCircleHow1Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				GuideElementTool tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Circle, ToolCircle.CircleType.TwoPointsDiameter);

				// As in every element handler, nothing is pushed when the element tool offers no
				// input tool.
				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}
		
		/// <summary>
		/// Circle guide entered with TwoPointsRadius.
		/// </summary>
		public static void OnGuideCircleHow2Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Circle, ToolCircle.CircleType.TwoPointsRadius);

				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}
		
		/// <summary>
		/// Circle guide entered with TwoPointsRectangle; the mode is stored in a local only to pass
		/// it to the constructor.
		/// </summary>
		public static void OnGuideCircleHow3Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				var type = ToolCircle.CircleType.TwoPointsRectangle;

				/// Create and execute a tool
				GuideElementTool tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Circle, type);

				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}
		
		/// <summary>
		/// Circle guide entered with ThreePoints.
		/// </summary>
		public static void OnGuideCircleHow4Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				var type = ToolCircle.CircleType.ThreePoints;

				/// Create and execute a tool
				GuideElementTool tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Circle, type);

				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}

		/// <summary>
		/// Arc guide entered with ArcType.ThreePoints. The trailing true is also passed by
		/// OnGuideCircleHow6Click, while OnGuideEllipseHow3Click passes false.
		/// </summary>
		public static void OnGuideCircleHow5Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				/// Create and execute a tool
				GuideElementTool tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Arc, ToolArc.ArcType.ThreePoints, true);
				
				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}
		
		/// <summary>
		/// Arc guide entered with ThreePointsRadius and the flag set to true.
		/// </summary>
		public static void OnGuideCircleHow6Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				GuideElementTool tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Arc, ToolArc.ArcType.ThreePointsRadius, true);
				
				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}
		
		/// <summary>
		/// Ellipse guide entered with EllipseType.TwoPointsRadius.
		/// </summary>
		public static void OnGuideEllipseHow1Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				/// Create and execute a tool
				GuideElementTool tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Ellipse, ToolEllipse.EllipseType.TwoPointsRadius);
				
				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}
		
		/// <summary>
		/// Ellipse guide entered with EllipseType.TwoPointsDiameter.
		/// </summary>
		public static void OnGuideEllipseHow2Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				/// Create and execute a tool
				var tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Ellipse, ToolEllipse.EllipseType.TwoPointsDiameter);
				
				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}

		/// <summary>
		/// Despite the ellipse group name, this builds an Arc guide with ThreePointsRadius. It
		/// differs from OnGuideCircleHow6Click only in the final flag, which is false here.
		/// </summary>
		public static void OnGuideEllipseHow3Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				GuideElementTool tool = new GuideElementTool(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideElement"), GuideType.Arc, ToolArc.ArcType.ThreePointsRadius, false);
				
				if (tool.InputTool != null)
				{
					activeView.Document.ToolStack.Push(tool.InputTool, true);		
				}
			}
		}

		/// <summary>
		/// 3D guide along the X axis. 3D tools are pushed directly, with no InputTool indirection
		/// and no null check.
		/// </summary>
		public static void OnGuideGuide3DHow1Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.AxisX);
					activeView.Document.ToolStack.Push(tool, true);				
			}
		}

		/// <summary>
		/// 3D guide along the Y axis.
		/// </summary>
		public static void OnGuideGuide3DHow2Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.AxisY);
					activeView.Document.ToolStack.Push(tool, true);				
			}
		}

		/// <summary>
		/// 3D guide along the Z axis.
		/// </summary>
		public static void OnGuideGuide3DHow3Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.AxisZ);
					activeView.Document.ToolStack.Push(tool, true);				
			}
		}

		/// <summary>
		/// 3D guide defined by two points.
		/// </summary>
		public static void OnGuideGuide3DHow4Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.TwoPoints);
					activeView.Document.ToolStack.Push(tool, true);				
			}
		}

		/// <summary>
		/// 3D guide from two points in the TwoPointsEndless mode.
		/// </summary>
		public static void OnGuideGuide3DHow5Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.TwoPointsEndless);
					activeView.Document.ToolStack.Push(tool, true);				
			}
		}
		
		/// <summary>
		/// 3D guide in the AutoEdge mode; it pushes a single tool like the axis and two-point
		/// modes.
		/// </summary>
		public static void OnGuideGuide3DHow6Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
				    ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.AutoEdge);
					activeView.Document.ToolStack.Push(tool, true);
			}
		}
		
		/// <summary>
		/// First of the plane-based 3D modes, ParallelEdgePlane. This and the handlers through
		/// OnGuideGuide3DHow12Click push two tools in the same order.
		/// </summary>
		public static void OnGuideGuide3DHow7Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
				    ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.ParallelEdgePlane);					
					// The guide tool is pushed first.
					activeView.Document.ToolStack.Push(tool, true);

					// The plane chooser is pushed after the guide tool and uses "strPolygon" as
					// its undo text, not "strGuideLine".
					var tool1 = new ToolChoosePlane(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strPolygon"));				
					activeView.Document.ToolStack.Push(tool1, true);
			}
		}
		
		/// <summary>
		/// Plane-based 3D guide in the ParallelEdgePlaneDistance mode. The GuideTool3D is pushed,
		/// then a ToolChoosePlane.
		/// </summary>
		public static void OnGuideGuide3DHow8Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {

				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
				    ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.ParallelEdgePlaneDistance);					
					activeView.Document.ToolStack.Push(tool, true);

					var tool1 = new ToolChoosePlane(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strPolygon"));				
					activeView.Document.ToolStack.Push(tool1, true);
			}
		}
		
		/// <summary>
		/// Plane-based 3D guide in the TwoPointsEndlessPlane mode, with the same two pushes.
		/// </summary>
		public static void OnGuideGuide3DHow9Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
				    ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.TwoPointsEndlessPlane);					
					activeView.Document.ToolStack.Push(tool, true);

					var tool1 = new ToolChoosePlane(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strPolygon"));				
					activeView.Document.ToolStack.Push(tool1, true);
			}
		}
		
		/// <summary>
		/// Plane-based 3D guide in the OrthogonalPlane mode.
		/// </summary>
		public static void OnGuideGuide3DHow10Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
					ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.OrthogonalPlane);					
					activeView.Document.ToolStack.Push(tool, true);

					var tool1 = new ToolChoosePlane(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strPolygon"));				
					activeView.Document.ToolStack.Push(tool1, true);
			}
		}
		
		/// <summary>
		/// Plane-based 3D guide in the VerticalPlane mode.
		/// </summary>
		public static void OnGuideGuide3DHow11Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
				    ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.VerticalPlane);					
					activeView.Document.ToolStack.Push(tool, true);

					var tool1 = new ToolChoosePlane(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strPolygon"));				
					activeView.Document.ToolStack.Push(tool1, true);
			}
		}
		
		/// <summary>
		/// Plane-based 3D guide in the HorizontalPlane mode.
		/// </summary>
		public static void OnGuideGuide3DHow12Click(Cad.CyCore.IView activeView, string parentKey)
		{
			if (activeView != null && activeView.IsGraphicView && activeView.Document != null) {
				/// Create and execute a tool
				var tool = new GuideTool3D(activeView.Document, activeView.ActiveFoil,
				    ResourceHelper.GetString("strGuideLine"), BGuide3D.EnterMode.HorizontalPlane);					
					activeView.Document.ToolStack.Push(tool, true);

					var tool1 = new ToolChoosePlane(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strPolygon"));				
					activeView.Document.ToolStack.Push(tool1, true);
			}
		}
		
		/// <summary>
		/// Neither activeView nor subToolKey is read. The handler edits the BGuide properties
		/// stored under index 0, the same entry that GuideRectTool reads in its constructor, so
		/// changes made here apply to rectangle guides created afterwards.
		/// </summary>
		public static void OnGuidesRightClick(Cad.CyCore.IView activeView, string subToolKey)
		{	
			// The "as" cast gives null when the entry is missing or is not a GuideProperties.
			GuideProperties arg = Application.BaseProps.FindBaseProperties(typeof(BGuide), 
				0) as GuideProperties;
			
			// A missing entry makes the right-click do nothing; no default properties are created
			// here.
			if (arg != null)
			{
				arg.ShowDialog();
			}				
		}
		
		/// <summary>
		/// Same as OnGuidesRightClick; all three parameters are ignored and the same shared BGuide
		/// properties dialog opens.
		/// </summary>
		public static void OnGuidesHowRightClick(Cad.CyCore.IView activeView, string howToolKey, string parentKey)
		{	
			GuideProperties arg = Application.BaseProps.FindBaseProperties(typeof(BGuide), 
				0) as GuideProperties;

			// As above, the dialog is shown only when the lookup returned a GuideProperties.
			if (arg != null)
			{
				arg.ShowDialog();
			}				
		}		
	}
}
