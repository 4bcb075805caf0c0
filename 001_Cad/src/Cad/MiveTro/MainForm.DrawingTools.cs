using System;
using Cad.CyCore;
using GuideHandlers = Cad.CyCore.Guides.Guides;
using Cad.CyCore.Measurement;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Resources;
using Cad.CyCore.Text;
using Cad.MiveTro.PlugIn;
using Application = Cad.CyCore.Application;
using Measuring = Cad.CyCore.Measuring.Measuring;

namespace Cad.MiveTro
{
	/// <summary>
	/// The core's guide, dimension, measuring and text tools on the main window's strips: the How
	/// variants of one tool are the sub tools of its popup tool, a right click opens the settings.
	/// </summary>
	public partial class MainForm
	{
		partial void InitializeDrawingTools()
		{
			// Guides: the line and range guides, the guide elements, and the 3D guides (3D views only).
			Action<IView, string>[] lineHows = { GuideHandlers.OnGuideHow1Click, GuideHandlers.OnGuideHow2Click, GuideHandlers.OnGuideHow3Click, GuideHandlers.OnGuideHow4Click, GuideHandlers.OnGuideHow5Click, GuideHandlers.OnGuideHow6Click, GuideHandlers.OnGuideHow7Click, GuideHandlers.OnGuideHow8Click, GuideHandlers.OnGuideHow9Click };
			Action<IView, string>[] circleHows = { GuideHandlers.OnGuideCircleHow1Click, GuideHandlers.OnGuideCircleHow2Click, GuideHandlers.OnGuideCircleHow3Click, GuideHandlers.OnGuideCircleHow4Click, GuideHandlers.OnGuideCircleHow5Click, GuideHandlers.OnGuideCircleHow6Click };
			Action<IView, string>[] ellipseHows = { GuideHandlers.OnGuideEllipseHow1Click, GuideHandlers.OnGuideEllipseHow2Click, GuideHandlers.OnGuideEllipseHow3Click };
			Action<IView, string>[] guide3DHows = { GuideHandlers.OnGuideGuide3DHow1Click, GuideHandlers.OnGuideGuide3DHow2Click, GuideHandlers.OnGuideGuide3DHow3Click, GuideHandlers.OnGuideGuide3DHow4Click, GuideHandlers.OnGuideGuide3DHow5Click, GuideHandlers.OnGuideGuide3DHow6Click, GuideHandlers.OnGuideGuide3DHow7Click, GuideHandlers.OnGuideGuide3DHow8Click, GuideHandlers.OnGuideGuide3DHow9Click, GuideHandlers.OnGuideGuide3DHow10Click, GuideHandlers.OnGuideGuide3DHow11Click, GuideHandlers.OnGuideGuide3DHow12Click };
			string guides = Strings.strGuides;
			Application.ModificationToolbarAddTool(guides, -1, null, GuidePopup("GuideLine", Strings.strGuideLine, lineHows, 9));
			Application.ModificationToolbarAddTool(guides, -1, null, GuidePopup("GuideRange", Strings.strGuideLength, lineHows, 8));
			Application.ModificationToolbarAddTool(guides, -1, null, PushTool("GuideRect", Strings.strRectSingular, (v, id) => GuideHandlers.OnGuideRectHow1Click(v, "GuideRect"), (v, id) => GuideHandlers.OnGuidesRightClick(v, "GuideRect")));
			Application.ModificationToolbarAddTool(guides, -1, null, GuidePopup("GuideCircle", Strings.strCircleSingular, circleHows, 6));
			Application.ModificationToolbarAddTool(guides, -1, null, GuidePopup("GuideEllipse", Strings.strEllipseSingular, ellipseHows, 3));
			ToolsData guide3D = GuidePopup("Guide3D", Strings.strGuides3D, guide3DHows, 12);
			// Not document related: enabled only while a 3D view is the active window.
			Application.RibbonTabAddTool(guides, -1, null, guide3D, ApplicationRibbonTabs.None, null);
			EventHandler enable3D = (s, e) => SetEnabled(guide3D.ToolID.ToString(), ActiveMdiChild is IView view && view.ViewMap is ViewMap3D);
			MdiChildActivate += enable3D;
			enable3D(this, EventArgs.Empty);

			// Dimensions: each kind with its How variants; the settings' keys name the heights "MeasurementHeight1/2".
			string measures = Strings.strMeasures;
			Application.ModificationToolbarAddTool(measures, -1, null, MeasurePopup("SingleMeasurement", Strings.strMeasureSingular, 5));
			Application.ModificationToolbarAddTool(measures, -1, null, MeasurePopup("MultiMeasurement", Strings.strMeasurelines, 5));
			Application.ModificationToolbarAddTool(measures, -1, null, PushTool("HeightMeasurement1", Strings.strMeasureHeight1, (v, id) => Measures.OnMeasureHow1Click(v, "HeightMeasurement1"), (v, id) => Measures.OnMeasureRightClick(v, "MeasurementHeight1")));
			Application.ModificationToolbarAddTool(measures, -1, null, PushTool("HeightMeasurement2", Strings.strMeasureHeight2, (v, id) => Measures.OnMeasureHow1Click(v, "HeightMeasurement2"), (v, id) => Measures.OnMeasureRightClick(v, "MeasurementHeight2")));
			Application.ModificationToolbarAddTool(measures, -1, null, MeasurePopup("CumulativeMeasurement", Strings.strMeasurePlural, 2));
			Application.ModificationToolbarAddTool(measures, -1, null, PushTool("AngleMeasurement", Strings.strAngle, (v, id) => Measures.OnMeasureHow1Click(v, "AngleMeasurement"), (v, id) => Measures.OnMeasureHow1RightClick(v, "AngleMeasurement")));

			// Measuring: a distance, a perpendicular, an area, an angle, an area with its text.
			Action<IView>[] measuringHows = { Measuring.OnMeasuringHow1Click, Measuring.OnMeasuringHow2Click, Measuring.OnMeasuringHow3Click, Measuring.OnMeasuringHow4Click, Measuring.OnMeasuringHow5Click };
			string[] measuringNames = { Strings.strDistanceBetween, Strings.mnuToolPCPerpendicular, Strings.strMeasureArea, Strings.strAngle, Strings.strMeasureArea + " + " + Strings.strText };
			ToolsData measuring = Popup("MeasuringTool", Strings.strMeasuring, (v, id) => Measuring.OnMeasuringRightClick(v));
			for (int i = 0; i < measuringHows.Length; i++)
			{
				Action<IView> how = measuringHows[i];
				measuring.SubOrHowTools.Add(PushTool("MeasuringToolHow" + (i + 1), measuringNames[i], (v, id) => how(v), (v, id) => Measuring.OnMeasuringRightClick(v)));
			}
			Application.ModificationToolbarAddTool(Strings.strMeasuring, -1, null, measuring);

			// Text: a text and a text label.
			string texts = Strings.strTexts;
			Application.ModificationToolbarAddTool(texts, -1, null, PushTool("TextTool", Strings.strText, (v, id) => TextTool.OnTextHow1Click(v), (v, id) => TextTool.OnTextRightClick(v)));
			Application.ModificationToolbarAddTool(texts, -1, null, PushTool("TextLabelTool", Strings.strChildTextLabelSingular, (v, id) => TextLabelTool.OnTextLabelHowLineClick(v), (v, id) => TextLabelTool.OnTextLabelRightClick(v)));
		}

		/// <summary>A popup tool of the Guid named key, for the How variants as its sub tools.</summary>
		private static ToolsData Popup(string key, string caption, ToolRightClickEventHandler rightClick)
		{
			ToolsData popup = PushTool(key, caption, null, rightClick);
			popup.ToolType = popup.RibbonToolType = ToolsData.TypeOfTool.PopupButton;
			popup.SubOrHowTools = new ToolsDataList();
			return popup;
		}

		/// <summary>The guide tool of key: its first count How handlers, each told the key; sub tools keyHow1, ...</summary>
		private static ToolsData GuidePopup(string key, string caption, Action<IView, string>[] hows, int count)
		{
			ToolsData popup = Popup(key, caption, (v, id) => GuideHandlers.OnGuidesRightClick(v, key));
			for (int i = 0; i < count; i++)
			{
				Action<IView, string> how = hows[i];
				string howKey = key + "How" + (i + 1);
				popup.SubOrHowTools.Add(PushTool(howKey, caption + " " + (i + 1), (v, id) => how(v, key), (v, id) => GuideHandlers.OnGuidesHowRightClick(v, howKey, key)));
			}
			return popup;
		}

		/// <summary>The dimension tool of key with its first count How variants, each told the key; sub tools keyHow1, ...</summary>
		private static ToolsData MeasurePopup(string key, string caption, int count)
		{
			Action<IView, string>[] hows = { Measures.OnMeasureHow1Click, Measures.OnMeasureHow2Click, Measures.OnMeasureHow3Click, Measures.OnMeasureHow4Click, Measures.OnMeasureHow5Click };
			Action<IView, string>[] howRights = { Measures.OnMeasureHow1RightClick, Measures.OnMeasureHow2RightClick };
			ToolsData popup = Popup(key, caption, (v, id) => Measures.OnMeasureRightClick(v, key));
			for (int i = 0; i < count; i++)
			{
				Action<IView, string> how = hows[i];
				Action<IView, string> howRight = i < howRights.Length ? howRights[i] : null;
				popup.SubOrHowTools.Add(PushTool(key + "How" + (i + 1), caption + " " + (i + 1), (v, id) => how(v, key), howRight == null ? null : (ToolRightClickEventHandler)((v, id) => howRight(v, key))));
			}
			return popup;
		}
	}
}
