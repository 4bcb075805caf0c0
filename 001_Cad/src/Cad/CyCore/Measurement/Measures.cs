/*
 * Static entry points for measurement commands. Each Click handler checks that the active view is
 * a graphic view with a document, builds a MeasureTool, MeasureTool3D or MultiMeasureTool chosen
 * by the parentKey string, and pushes it onto that document's tool stack. The RightClick handlers
 * instead look up stored MeasureProperties in Application.BaseProps by owner type and index, then
 * open their dialog. A single Measure3DObject is created on first access and then handed to every
 * caller.
 */
using System;
using System.Text;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Measurement
{
	/// <summary>
	/// The private constructor leaves the class usable only through its static members.
	/// </summary>
	public sealed class Measures
	{
        /// <summary>
        /// Created lazily by the Measure3DObject property and never reset in this class.
        /// </summary>
        private static Cad.CyCore.Graphics3D.Measure3DObject measure3DObject;

        private Measures()
		{
		}


        /// <summary>
        /// Each key test runs in turn, and since the keys are distinct, a known key pushes exactly
        /// one tool and an unknown key pushes none. parentKey must not be null, because CompareTo
        /// is called on it. The cumulative key uses MeasureStep.Height with CumulativeAuto, and the
        /// angle key pushes a MultiMeasureTool instead of a MeasureTool.
        /// </summary>
        public static void OnMeasureHow1Click(IView activeView, string parentKey)
        {
            // Every Click handler begins with this guard: with no view, a non-graphic view or no
            // document the call does nothing, so the Document and ActiveFoil reads below always
            // have a document.
            if (activeView == null || !activeView.IsGraphicView || activeView.Document == null)
            {
                return;
            }
            if (parentKey.CompareTo("SingleMeasurement") == 0)
            {
                // Every MeasureTool built in this class passes the same null arguments; only the
                // title, the step cast to int and the MeasureType differ between keys.
                MeasureTool tool = new MeasureTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), null, (int)MeasureStep.Measure, MeasureType.Single, null);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("MultiMeasurement") == 0)
            {
                MeasureTool tool = new MeasureTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), null, (int)MeasureStep.Measure, MeasureType.MultiAuto, null);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("HeightMeasurement1") == 0)
            {
                MeasureTool tool = new MeasureTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), null, (int)MeasureStep.Height, MeasureType.Height1, null);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("HeightMeasurement2") == 0)
            {
                MeasureTool tool = new MeasureTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), null, (int)MeasureStep.Height, MeasureType.Height2, null);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("CumulativeMeasurement") == 0)
            {
                MeasureTool tool = new MeasureTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), null, (int)MeasureStep.Height, MeasureType.CumulativeAuto, null);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("AngleMeasurement") == 0)
            {
                MultiMeasureTool tool = new MultiMeasureTool(activeView.Document, activeView.ActiveFoil);
                activeView.Document.ToolStack.Push(tool, true);
            }
        }

        /// <summary>
        /// The single key starts a 3D tool measuring in all directions with both flags false. The
        /// multi and cumulative keys start MeasureTool with MultiNPoints and CumulativeNPoints. All
        /// three use the strMeasure3DSingular title, and any other key does nothing.
        /// </summary>
        public static void OnMeasureHow2Click(IView activeView, string parentKey)
        {
            if (activeView == null || !activeView.IsGraphicView || activeView.Document == null)
            {
                return;
            }
            if (parentKey.CompareTo("SingleMeasurement") == 0)
            {
                MeasureTool3D tool = new MeasureTool3D(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure3DSingular"), false, false, MeasureDirection.All);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("MultiMeasurement") == 0)
            {
                MeasureTool tool = new MeasureTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure3DSingular"), null, (int)MeasureStep.Measure, MeasureType.MultiNPoints, null);
                activeView.Document.ToolStack.Push(tool, true);
            }

            if (parentKey.CompareTo("CumulativeMeasurement") == 0)
            {
                MeasureTool tool = new MeasureTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure3DSingular"), null, (int)MeasureStep.Measure, MeasureType.CumulativeNPoints, null);
                activeView.Document.ToolStack.Push(tool, true);
            }

        }

        /// <summary>
        /// Both keys start the same 3D tool with MeasureDirection.All; only the two boolean flags
        /// differ, with single passing false, true and multi passing true, false.
        /// </summary>
        public static void OnMeasureHow3Click(IView activeView, string parentKey)
        {
            if (activeView == null || !activeView.IsGraphicView || activeView.Document == null)
            {
                return;
            }

            if (parentKey.CompareTo("SingleMeasurement") == 0)
            {
                MeasureTool3D tool = new MeasureTool3D(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), false, true, MeasureDirection.All);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("MultiMeasurement") == 0)
            {
                MeasureTool3D tool = new MeasureTool3D(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), true, false, MeasureDirection.All);
                activeView.Document.ToolStack.Push(tool, true);
            }
        }

        /// <summary>
        /// The single key restricts the 3D tool to MeasureDirection.Horizontal with both flags
        /// false; the multi branch matches the one in OnMeasureHow3Click.
        /// </summary>
        public static void OnMeasureHow4Click(IView activeView, string parentKey)
        {
            if (activeView == null || !activeView.IsGraphicView || activeView.Document == null)
            {
                return;
            }

            if (parentKey.CompareTo("SingleMeasurement") == 0)
            {
                MeasureTool3D tool = new MeasureTool3D(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), false, false, MeasureDirection.Horizontal);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("MultiMeasurement") == 0)
            {
                MeasureTool3D tool = new MeasureTool3D(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), true, false, MeasureDirection.All);
                activeView.Document.ToolStack.Push(tool, true);
            }
        }

        /// <summary>
        /// Same as OnMeasureHow4Click except that the single key uses MeasureDirection.Vertical.
        /// </summary>
        public static void OnMeasureHow5Click(IView activeView, string parentKey)
        {
            if (activeView == null || !activeView.IsGraphicView || activeView.Document == null)
            {
                return;
            }

            if (parentKey.CompareTo("SingleMeasurement") == 0)
            {
                MeasureTool3D tool = new MeasureTool3D(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), false, false, MeasureDirection.Vertical);
                activeView.Document.ToolStack.Push(tool, true);
            }
            if (parentKey.CompareTo("MultiMeasurement") == 0)
            {
                MeasureTool3D tool = new MeasureTool3D(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strMeasure"), true, false, MeasureDirection.All);
                activeView.Document.ToolStack.Push(tool, true);
            }
        }



        /// <summary>
        /// Picks the stored MeasureProperties for the key by owner type and index: BMeasure indexes
        /// 0, 1, 3, 4 and 5 for the listed keys, and index 0 of BMeasureMulti for the full
        /// measurement. An unknown key, or a lookup that returns null, ends without showing a
        /// dialog. activeView is not read.
        /// </summary>
        public static void OnMeasureRightClick(IView activeView, string Key)
        {

            MeasureProperties P = null;
            switch (Key)
            {
                case "SingleMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 0);
                    break;
                case "MultiMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 1);
                    break;
                case "MeasurementHeight1":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 3);
                    break;
                case "MeasurementHeight2":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 4);
                    break;
                case "FullMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasureMulti), 0);
                    break;
                case "CumulativeMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 5);
                    break;
            }
            if (P == null)
            {
                return;
            }

            P.ShowDialog();

       
        }

        /// <summary>
        /// Same lookup as OnMeasureRightClick minus the full-measurement key, plus the angle key
        /// mapped to BMeasure index 7.
        /// </summary>
        public static void OnMeasureHow1RightClick(IView activeView, string parentKey)
        {
            MeasureProperties P = null;
            switch (parentKey)
            {
                case "SingleMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 0);
                    break;
                case "MultiMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 1);
                    break;

                case "MeasurementHeight1":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 3);
                    break;
                case "MeasurementHeight2":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 4);
                    break;

                case "CumulativeMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 5);
                    break;
                case "AngleMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 7);
                    break;
            }
            if (P == null)
            {
                return;
            }

            P.ShowDialog();

        }
        /// <summary>
        /// Handles only the single, multi and cumulative keys, the same three keys
        /// OnMeasureHow2Click reacts to, using BMeasure indexes 0, 1 and 5.
        /// </summary>
        public static void OnMeasureHow2RightClick(IView activeView, string parentKey)
        {
            MeasureProperties P = null;
            switch (parentKey)
            {
                case "SingleMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 0);
                    break;
                case "MultiMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 1);
                    break;
                case "CumulativeMeasurement":
                    P = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 5);
                    break;
            }
            if (P == null)
            {
                return;
            }

            P.ShowDialog();

        }


        public static void OnMeasureHow3RightClick(IView activeView, string parentKey)
        {
        }

        public static void OnFullMeasurementClick(IView activeView, string parentKey)
        {
        }

     
        public static void OnFullMeasurementRightClick(IView activeView, string parentKey)
        {

        }

        /// <summary>
        /// The first read creates the Measure3DObject and stores it in the static field; every
        /// later read returns that same instance.
        /// </summary>
        public static Cad.CyCore.Graphics3D.Measure3DObject Measure3DObject
        {
            get
            {
                if (measure3DObject == null)
                {
                    measure3DObject = new Cad.CyCore.Graphics3D.Measure3DObject();
                }
                return measure3DObject;
            }
        }
	}
}
