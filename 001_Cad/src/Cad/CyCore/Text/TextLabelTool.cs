/*
 * A two-point tool that attaches a child text label to an existing object. The first point picks
 * the parent object under the cursor, asking through a context menu when several are hit, and
 * composes the label text from it. The second point sets where the label goes; the label is then
 * inserted into the view or the foil, and the tool starts over. Its text and label settings live
 * in the BChildTextLabel properties list from Application.BaseProps, which the static right-click
 * handler edits in a dialog and CursorTextLabel reads while drawing. ToggleInputMode changes the
 * text anchor.
 */
using System;
using System.Windows.Forms;
using Cad.CyCore.Cursors;
using Cad.CyCore.Collections;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.Windows.Forms;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Text
{
	public class TextLabelTool : ToolNPoints
	{
		/// <summary>
		/// Holds the candidates found at the first point. A menu item's Index is used as an index
		/// into this list, so the menu items are added in the list's order.
		/// </summary>
		private BaseObjectCollList objectsUnderCursor;

		/// <summary>
		/// The object the label is attached to; if it is still null after the first point, nothing
		/// was chosen and that point is dropped.
		/// </summary>
		private BaseObject parentObject;

		private readonly BasePropertiesCollList properties;

		/// <summary>
		/// Static, so every instance passes the same detection settings to ObjectsUnderCursor.
		/// </summary>
		public static ObjectDetectionArgs DetectionArgs = new ObjectDetectionArgs();

		public override BasePropertiesCollList Properties
		{
			get
			{
				return this.properties;
			}
		}

		public ChildTextLabelProperties TextLabelProps
		{
			get
			{
				return this.properties.GetTypedObject(typeof(ChildTextLabelProperties)) as ChildTextLabelProperties;
			}
		}

		public TextProperties TextProps
		{
			get
			{
				return this.properties.GetTypedObject(typeof(TextProperties)) as TextProperties;
			}
		}

		/// <summary>
		/// The base is given 2 as its point count. An empty shared list is seeded with default
		/// label and text properties so that both typed getters find an entry.
		/// </summary>
		public TextLabelTool(Document doc, BFoil foil, string undoText)
			:
			base(doc, foil, undoText, null, Tool.ExclusiveMode.Exclusive, 2)
		{
			this.restrictToWorkingPlane = false;
			this.properties = Application.BaseProps.FindBasePropertiesList(typeof(BChildTextLabel), 0);
			if (this.properties.Count == 0)
			{
				this.properties.Add(new ChildTextLabelProperties());
				this.properties.Add(new TextProperties(typeof(BChildTextLabel), 0));
			}
			base.cursor = new CursorTextLabel(this);
		}

		private void OnObjectMenuItemClick(object sender, EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null)
			{
				this.parentObject = this.objectsUnderCursor[menuItem.Index] as BaseObject;
			}
		}

		public static void OnTextLabelHowLineClick(IView activeView)
		{
			if (activeView == null || !activeView.IsGraphicView || activeView.Document == null)
			{
				return;
			}
			TextLabelTool textLabelTool = new TextLabelTool(activeView.Document, activeView.ActiveFoil, ResourceHelper.GetString("strChildTextLabelSingular"));
			activeView.Document.ToolStack.Push(textLabelTool, true);
		}

		/// <summary>
		/// Shows the settings dialog whether or not a tool is active. It then passes the dialog
		/// result, with case 1, to the tool on top of the active document's stack, whatever that
		/// result was.
		/// </summary>
		public static void OnTextLabelRightClick(IView activeView)
		{
			BasePropertiesCollList basePropertiesCollList = Application.BaseProps.FindBasePropertiesList(typeof(BChildTextLabel), 0);
			if (basePropertiesCollList == null || basePropertiesCollList.Count == 0)
			{
				return;
			}
			DialogEventArgs dialogEventArg = new DialogEventArgs()
			{
				DialogResult = basePropertiesCollList.ShowDialog(Application.MDIWindow)
			};
			Document activeDocument = Application.ActiveDocument;
			if (activeDocument == null)
			{
				return;
			}
			Tool tool = activeDocument.ToolStack.Peek();
			if (tool == null)
			{
				return;
			}
			tool.OnPropertiesChanged(1, dialogEventArg);
		}

		/// <summary>
		/// Only an OK result rebuilds the font object from TextProps; caseID is not read.
		/// </summary>
		public override void OnPropertiesChanged(int caseID, DialogEventArgs e)
		{
			if (e.DialogResult == DialogResult.OK)
			{
				this.TextProps.CreateFontObject();
			}
		}

		public override void SetStatusbarText()
		{
			if (this.Count == 0)
			{
				Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolTwoPoints"), ResourceHelper.GetString("strStatusHintTextLabelFirstPoint"));
				return;
			}
			// The coordinates are rounded to two places and right-aligned in six characters, so x
			// = 3.14159 shows as "  3.14".
			Application.StatusbarText = string.Format("{0}: {1}. (x: {2,6:F2}, y: {3,6:F2}, z: {4,6:F2})", new object[] { ResourceHelper.GetString("strStatusToolTwoPoints"), ResourceHelper.GetString("strStatusHintTextLabelSecondPoint"), Util.Round(this.currentPoint.x, 2), Util.Round(this.currentPoint.y, 2), Util.Round(this.currentPoint.z, 2) });
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			CursorTextLabel cursor;
			Tool.Result result = base.TransferPoint(point);
			// On the second point, the label is built at the first point, the one on the parent,
			// and then moved to the second. View-specific labels go only into the current view map
			// and others into the tool's foil. Clearing Points and Count restarts the tool for the
			// next label.
			if (result == Tool.Result.Done && this.Count == 2)
			{
				bool prefersViewSpecific = this.currentViewMap.ViewMan.PrefersViewSpecific;
				BChildTextLabel cyString = new BChildTextLabel(this.document, this.parentObject, this.currentViewMap.View, prefersViewSpecific, this.TextProps, this.TextLabelProps, this.Points[0]);
				cyString.Transformation.MoveTo(this.Points[1]);
				if (cyString.IsViewSpecific)
				{
					this.document.InsertExclusively(cyString, this.currentViewMap, this.undoText);
				}
				else
				{
					this.document.Insert(cyString, this.foil, this.undoText);
				}
				this.Points.Clear();
				this.Count = 0;
			}
			else if (result == Tool.Result.GoOn && this.Count == 1)
			{
				// Reset first, so a parent from the previous label is not reused when detection
				// finds nothing.
				this.objectsUnderCursor = null;
				this.parentObject = null;
				IViewMapGeo viewMap = this.currentViewMap as IViewMapGeo;
				if (viewMap != null)
				{
					this.objectsUnderCursor = viewMap.ObjectsUnderCursor(this.Points[0], TextLabelTool.DetectionArgs);
					if (this.objectsUnderCursor != null && this.objectsUnderCursor.Count > 1)
					{
						ContextMenu contextMenu = new ContextMenu();
						foreach (IBaseObject item in this.objectsUnderCursor)
						{
							BaseObject baseObject = (BaseObject)item;
							if (baseObject == null)
							{
								continue;
							}
							contextMenu.MenuItems.Add(baseObject.GetTypeName(TypeNameCase.Nominative), new EventHandler(this.OnObjectMenuItemClick));
						}
						contextMenu.Show(this.currentViewMap.ViewForm, this.currentPixPoint);
						// DoEvents runs pending messages so a click on the menu can reach
						// OnObjectMenuItemClick and set parentObject before the null check below.
						System.Windows.Forms.Application.DoEvents();
					}
					else if (this.objectsUnderCursor != null && this.objectsUnderCursor.Count == 1)
					{
						this.parentObject = this.objectsUnderCursor[0] as BaseObject;
					}
				}
				// With no parent, the first point is dropped and the tool waits for a new first
				// point.
				if (this.parentObject == null)
				{
					this.Points.Clear();
					this.Count = 0;
				}
				else
				{
					// The text is composed before UpdateDimensions, so the cursor frame is
					// measured after the label text has been set from the parent.
					BChildTextLabel.ComposeLabelText(this.parentObject, this.TextLabelProps, this.TextProps);
					cursor = this.cursor as CursorTextLabel;
					if (cursor != null)
					{
						cursor.UpdateDimensions(this.currentViewMap.View, this.TextProps);
					}
				}
			}
			// GoOn is returned in every case, so the tool stays active after each label.
			return Tool.Result.GoOn;
		}

		public override void ToggleInputMode()
		{
			TextProperties textProps = this.TextProps;
			if (textProps == null)
			{
				return;
			}
			// Cycles the anchor round the frame: Left Top, Left Center, Left Bottom, Center Bottom,
			// Right Bottom, Right Center, Right Top, Center Top, Center Center, then Left Top again.
			if (textProps.TextData.HAlign == HAlignment.Left && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Top)
			{
				textProps.TextData.VAlign = Cad.CyGUI.Drawing.VAlignment.Center;
			}
			else if (textProps.TextData.HAlign == HAlignment.Left && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Center)
			{
				textProps.TextData.VAlign = Cad.CyGUI.Drawing.VAlignment.Bottom;
			}
			else if (textProps.TextData.HAlign == HAlignment.Left && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Bottom)
			{
				textProps.TextData.HAlign = HAlignment.Center;
			}
			else if (textProps.TextData.HAlign == HAlignment.Center && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Bottom)
			{
				textProps.TextData.HAlign = HAlignment.Right;
			}
			else if (textProps.TextData.HAlign == HAlignment.Right && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Bottom)
			{
				textProps.TextData.VAlign = Cad.CyGUI.Drawing.VAlignment.Center;
			}
			else if (textProps.TextData.HAlign == HAlignment.Right && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Center)
			{
				textProps.TextData.VAlign = Cad.CyGUI.Drawing.VAlignment.Top;
			}
			else if (textProps.TextData.HAlign == HAlignment.Right && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Top)
			{
				textProps.TextData.HAlign = HAlignment.Center;
			}
			else if (textProps.TextData.HAlign == HAlignment.Center && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Top)
			{
				textProps.TextData.VAlign = Cad.CyGUI.Drawing.VAlignment.Center;
			}
			else if (textProps.TextData.HAlign == HAlignment.Center && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Center)
			{
				textProps.TextData.HAlign = HAlignment.Left;
				textProps.TextData.VAlign = Cad.CyGUI.Drawing.VAlignment.Top;
			}
			// Redraws the cursor so that the frame shows the new anchor.
			this.UpdateAllViews(ViewUpdateReason.ReplaceCursor);
		}
	}
}
