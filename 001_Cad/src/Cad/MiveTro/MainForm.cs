/*
 * Implements the MDI main window with WinForms menus, wrapping tool strips, a status strip and a
 * tabbed toolbox, and answers the IMDIParent calls of documents, tools and plug-ins through them.
 * Each tool lives once in the toolbar manager's collection under its Guid string key, with its own
 * item on one strip. Any further appearance of a tool is a mirror button kept in mirrors, so
 * enabling, checking and removing go through Items(key) to reach every copy. Click and right-click
 * handlers are looked up by key only at click time. UpdateDocumentUI recomputes enabled state from
 * documentItems, documentTools, view2DTools and view3DTools on every MDI child activation.
 * ViewForm hosts one document view and forwards its window events to the view map, or to a hooked
 * map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Resources;
using Cad.CyCore.Views;
using Cad.CyCore.ViewVisibilityTemplates;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.DalraVel;
using Cad.MiveTro.PlugIn;
using Infragistics.Win.UltraWinToolbars;
using Application = Cad.CyCore.Application;
using PrintDocument = Cad.CyCore.Printing.PrintDocument;

namespace Cad.MiveTro
{
	/// <summary>
	/// The main window: an MDI container whose menus, tool strips and status strip carry what
	/// documents, tools and plug-ins register through <see cref="IMDIParent"/>.
	/// </summary>
	public partial class MainForm : Form, IMDIParent
	{
		private readonly MenuStrip menu = new MenuStrip();
		private readonly FlowLayoutPanel toolPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
		private readonly StatusStrip status = new StatusStrip();
		private readonly ToolStripStatusLabel statusText = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
		private readonly ToolStripStatusLabel statusCoord = new ToolStripStatusLabel();
		private readonly TabControl toolbox = new TabControl { Dock = DockStyle.Right, Width = 240, Visible = false };
		private readonly UltraToolbarsManager tools = new UltraToolbarsManager(null);
		/// <summary>
		/// Holds one strip per key, made lazily by Strip. Keys are ribbon tab names, category names
		/// or toolbar enum names, so tools from different callers that resolve to the same name
		/// share one strip.
		/// </summary>
		private readonly Dictionary<string, ToolStrip> strips = new Dictionary<string, ToolStrip>();
		/// <summary>
		/// Holds the click handler per tool key. A null value is allowed and makes the click a
		/// no-op; a key may have a handler and no tool, as the foil change key does.
		/// </summary>
		private readonly Dictionary<string, ToolClickEventHandler> handlers = new Dictionary<string, ToolClickEventHandler>();
		private readonly Dictionary<string, ToolRightClickEventHandler> rightHandlers = new Dictionary<string, ToolRightClickEventHandler>();
		/// <summary>
		/// Holds the extra buttons that repeat a tool on other strips, by tool key. They keep no
		/// state of their own, so enable and check calls reach them through Items.
		/// </summary>
		private readonly Dictionary<string, List<ToolStripItem>> mirrors = new Dictionary<string, List<ToolStripItem>>();
		/// <summary>
		/// Maps a category id to the strip key its tools went to, so later single tools of the same
		/// category land on the same strip.
		/// </summary>
		private readonly Dictionary<Guid, string> categories = new Dictionary<Guid, string>();
		/// <summary>
		/// Lists, in order and without duplicates, the strip keys of the modification toolbar;
		/// ModificationToolbarSelectCategory shows one of them and hides the rest.
		/// </summary>
		private readonly List<string> modificationCategories = new List<string>();
		/// <summary>
		/// documentTools need an active document, view2DTools a 2D view map and view3DTools a 3D
		/// one. A key may sit in several sets, and UpdateDocumentUI combines them.
		/// </summary>
		private readonly HashSet<string> documentTools = new HashSet<string>();
		private readonly HashSet<string> view2DTools = new HashSet<string>();
		private readonly HashSet<string> view3DTools = new HashSet<string>();
		private readonly Dictionary<Guid, ToolStripMenuItem> plugInMenus = new Dictionary<Guid, ToolStripMenuItem>();
		private readonly Dictionary<string, ToolboxItemData> toolboxItems = new Dictionary<string, ToolboxItemData>();
		private readonly ImageList plugInImages = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
		/// <summary>
		/// Entries are kept newest first: index 0 is the next step to undo or redo, and its text
		/// goes into the Edit item's caption.
		/// </summary>
		private readonly List<string> undoList = new List<string>(), redoList = new List<string>();
		private readonly ToolStripMenuItem undoItem, redoItem, undoHistory, redoHistory;
		/// <summary>
		/// Holds the menu items enabled only while a document is active; the constructor, the print
		/// commands and the plug-in menus fill it.
		/// </summary>
		private readonly List<ToolStripItem> documentItems = new List<ToolStripItem>();
		private readonly PrintDocument printDocument = new PrintDocument();
		/// <summary>
		/// Becomes true once documents and plug-ins have agreed to close; from then on
		/// PrepareClosing asks nothing more.
		/// </summary>
		private bool closing;

		public MainForm()
		{
			Text = "Cad";
			IsMdiContainer = true;
			Size = new Size(1100, 760);
			StartPosition = FormStartPosition.CenterScreen;
			status.Items.AddRange(new ToolStripItem[] { statusText, statusCoord });
			ToolStripMenuItem file = AddMenu("&File");
			file.DropDownItems.Add("&New", null, (s, e) => Application.DocManager.NewDocument());
			file.DropDownItems.Add("&Open...", null, (s, e) => Application.DocManager.OpenDocument(this));
			// Save, Save As and Close need an active document, so they go into documentItems; New,
			// Open and Exit stay enabled at all times.
			documentItems.Add(file.DropDownItems.Add("&Save", null, (s, e) => Application.DocManager.SaveDocument(this, false)));
			documentItems.Add(file.DropDownItems.Add("Save &As...", null, (s, e) => Application.DocManager.SaveDocument(this, true)));
			documentItems.Add(file.DropDownItems.Add("&Close", null, (s, e) => Application.DocManager.CloseDocument(this)));
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add("E&xit", null, (s, e) => Close());
			ToolStripMenuItem edit = AddMenu("&Edit");
			// With no active document the null-conditional makes Ctrl+Z do nothing instead of
			// throwing.
			undoItem = new ToolStripMenuItem("&Undo", null, (s, e) => Application.ActiveDocument?.DocUndoManager.Undo()) { ShortcutKeys = Keys.Control | Keys.Z };
			redoItem = new ToolStripMenuItem("&Redo", null, (s, e) => Application.ActiveDocument?.DocUndoManager.Redo()) { ShortcutKeys = Keys.Control | Keys.Y };
			undoHistory = new ToolStripMenuItem("Undo list");
			redoHistory = new ToolStripMenuItem("Redo list");
			edit.DropDownItems.AddRange(new ToolStripItem[] { undoItem, redoItem, undoHistory, redoHistory });
			ToolStripMenuItem view = AddMenu("&View");
			documentItems.Add(view.DropDownItems.Add("New &2D view", null, (s, e) => Application.DocManager.New2DView()));
			documentItems.Add(view.DropDownItems.Add("New &3D view", null, (s, e) => Application.DocManager.New3DView()));
			view.DropDownItems.Add(new ToolStripSeparator());
			// WinForms appends one entry per open MDI child to this menu, after the separator just
			// added.
			menu.MdiWindowListItem = view;
			// The print commands insert themselves before the first separator of File, so where
			// they land depends on the items added earlier, including those of AddCommonCommands.
			AddCommonCommands(file);
			AddPrintCommands(file);
			AddFoilCommands();
			// The view templates' menu entries carry no handler of their own: their settings answer them.
			tools.ToolClick += (s, e) =>
			{
				// The key must parse as a Guid, which holds for every tool made here, since each
				// is keyed by its ToolID string.
				if (ViewVisibilityTemplateSettings.IsActiveTool(new Guid(e.Tool.Key)))
					ViewVisibilityTemplateSettings.OnVisibilityItemClicked(e.Tool);
				else
					InvokeToolClickEvent(e.Tool.Key);
			};
			// A strip keeps to the window's width: the tools that do not fit go on into its next row.
			toolPanel.Layout += (s, e) =>
			{
				// A height of 0 in MaximumSize leaves the height free, so a flow-layout strip
				// wraps into further rows instead of growing wider.
				foreach (Control strip in toolPanel.Controls)
					strip.MaximumSize = new Size(toolPanel.ClientSize.Width, 0);
			};
			// Docking is laid out from the last added control to the first: the status strip takes
			// the bottom, the menu the top, the tool panel the space under the menu, and the
			// toolbox the right edge.
			Controls.Add(toolbox);
			Controls.Add(toolPanel);
			Controls.Add(menu);
			Controls.Add(status);
			MainMenuStrip = menu;
			MdiChildActivate += OnMdiChildActivate;
			// Running both once here makes the undo, redo and document items start disabled when
			// no document is open.
			UpdateUndoItems();
			UpdateUI();
		}

		/// <summary>
		/// The menu is appended at the end of the bar, so plug-in menus added later follow the
		/// built-in ones.
		/// </summary>
		private ToolStripMenuItem AddMenu(string text)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			menu.Items.Add(item);
			return item;
		}

		#region status, title and state
		public string StatusText
		{
			get { return statusText.Text; }
			set { statusText.Text = value; }
		}

		public string StatusCoord
		{
			get { return statusCoord.Text; }
			set { statusCoord.Text = value; }
		}

		public PrintDocument PrintDocument
		{
			get { return printDocument; }
		}

		public bool IsApplicationClosing
		{
			get { return closing; }
		}

		/// <summary>
		/// Runs on every MDI child activation as well as at start.
		/// </summary>
		public void UpdateUI()
		{
			UpdateDocumentUI();
			UpdateTitleBar();
		}

		public void UpdateDocumentUI()
		{
			// Both flags are read once per refresh, so every tool is judged against the same
			// active document and view.
			bool hasDoc = Application.ActiveDocument != null;
			bool is2D = Application.ActiveViewMap is ViewMap2D;
			foreach (ToolStripItem item in documentItems)
				item.Enabled = hasDoc;
			// For example, a key in documentTools and view3DTools is enabled only while a document
			// and a ViewMap3D are both active; a document tool in no view set needs only the
			// document.
			foreach (string key in documentTools)
				SetEnabled(key, hasDoc && (!view2DTools.Contains(key) || is2D) && (!view3DTools.Contains(key) || Application.ActiveViewMap is ViewMap3D));
			// 2D-only keys that are also document tools were settled above, so they are skipped
			// here and their combined result stands.
			foreach (string key in view2DTools)
				if (!documentTools.Contains(key))
					SetEnabled(key, is2D);
			UpdateUndoItems();
		}

		public void UpdateTitleBar()
		{
			Document doc = Application.ActiveDocument;
			// With no active document the plain window title is shown; " *" after the document
			// name marks unsaved changes.
			Text = doc == null ? "Cad" : string.Format("Cad - {0}{1}", doc.DocumentName, doc.IsModified ? " *" : "");
		}

		public void UpdateModificationHowButtons(bool updateToolbarsManager)
		{
			// The How buttons have no state of their own here, so the refresh is the same as the
			// document one and the flag is not read.
			UpdateDocumentUI();
		}

		/// <summary>Back to selecting: no state tool stays checked.</summary>
		public void SetSelectionMode(bool updateToolbarsManager)
		{
			// Only toggle tools carry a checked state; push buttons and popups are left as they
			// are.
			foreach (ToolBase tool in tools.Tools)
				if (tool is StateButtonTool state)
					state.Checked = false;
			if (updateToolbarsManager)
				UpdateDocumentUI();
		}
		#endregion

		#region tools
		/// <summary>The tool strip of a ribbon tab, category or toolbar, made on first use.</summary>
		private ToolStrip Strip(string key)
		{
			// An empty key or the None tab falls back to the plug-in toolbar's strip, so a tool
			// without a place still appears somewhere.
			if (string.IsNullOrEmpty(key) || key == ApplicationRibbonTabs.None.ToString())
				key = ApplicationToolbars.PlugIn.ToString();
			if (!strips.TryGetValue(key, out ToolStrip strip))
			{
				// Flow layout lets the strip wrap within the width that the panel's Layout handler
				// sets; with Dock None the panel alone positions it.
				strip = new ToolStrip { Name = key, Dock = DockStyle.None, GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.Flow };
				// The first item is a bold caption. Ribbon tab keys lose their six-letter prefix,
				// so RibbonView is labelled "View:". Because of this label an empty strip already
				// holds one item, which PlaceTool takes into account.
				strip.Items.Add(new ToolStripLabel((key.StartsWith("Ribbon") ? key.Substring(6) : key) + ":") { Font = new Font(Font, FontStyle.Bold) });
				strips[key] = strip;
				toolPanel.Controls.Add(strip);
			}
			return strip;
		}

		private static string TabKey(ApplicationRibbonTabs ribbon, string fallback)
		{
			// For example, (RibbonEdit, "x") gives "RibbonEdit" and (None, "Foo") gives "Foo".
			// (None, null) gives null, which Strip turns into the plug-in strip.
			return ribbon == ApplicationRibbonTabs.None ? fallback : ribbon.ToString();
		}

		/// <summary>Makes the tool (and its sub tools) of toolData, or updates the one of its key.</summary>
		private ToolBase CreateTool(ToolsData toolData, ImageList images, ToolClickEventHandler fallback, bool documentRelated)
		{
			// The Guid string is the tool's one key throughout: in the manager, in both handler
			// dictionaries and in the sets.
			string key = toolData.ToolID.ToString();
			// A popup is made for a popup tool, or for a ribbon popup that comes with sub tools.
			bool popup = toolData.ToolType == ToolsData.TypeOfTool.PopupButton || (toolData.RibbonToolType == ToolsData.TypeOfTool.PopupButton && toolData.SubOrHowTools != null);
			// An existing key is updated in place, not duplicated; CategoryUpdateTool relies on
			// this to refresh the caption, tooltip and handler.
			ToolBase tool = FindMainToolbarToolById(key);
			if (tool == null)
			{
				if (popup)
					tool = new PopupMenuTool(key);
				else if (toolData.ToolType == ToolsData.TypeOfTool.CheckButton)
					tool = new StateButtonTool(key);
				else
					tool = new ButtonTool(key);
				tools.Tools.Add(tool);
				// The mouse-up hook is attached only when the tool is first made, so repeated
				// updates don't stack handlers.
				tool.Item.MouseUp += (s, e) => OnToolMouseUp(key, e);
			}
			tool.Caption = toolData.ToolName;
			tool.Item.ToolTipText = toolData.ToolTipText;
			tool.Item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			// An index outside the image list leaves any earlier image in place.
			if (images != null && toolData.ToolImageIndex >= 0 && toolData.ToolImageIndex < images.Images.Count)
				tool.Item.Image = images.Images[toolData.ToolImageIndex];
			tool.Visible = !toolData.IsHiddenByDefault;
			// The tool's own handler takes precedence over the category or parent handler passed
			// as fallback; either may be null.
			handlers[key] = toolData.ToolClickHandler ?? fallback;
			rightHandlers[key] = toolData.ToolRightClickHandler;
			// Set membership is only ever added here; a false flag leaves an earlier entry as it
			// stands.
			if (documentRelated)
				documentTools.Add(key);
			if (toolData.SupportView2DOnly)
				view2DTools.Add(key);
			// Sub tools pass through this same method, so nested popups recurse to any depth and
			// inherit the parent's fallback and document flag.
			if (tool is PopupMenuTool popupTool && toolData.SubOrHowTools != null)
				foreach (ToolsData sub in toolData.SubOrHowTools)
					AddSubTool(popupTool, sub, images, fallback, documentRelated);
			return tool;
		}

		private void AddSubTool(PopupMenuTool popup, ToolsData sub, ImageList images, ToolClickEventHandler fallback, bool documentRelated)
		{
			ToolBase tool = CreateTool(sub, images, fallback, documentRelated);
			// A sub tool already in the popup is not added a second time.
			if (!popup.Tools.Contains(tool.Key))
				popup.Tools.Add(tool);
		}

		/// <summary>Puts a new tool on the strip of key (before it a separator if it starts a group).</summary>
		private void PlaceTool(string stripKey, ToolsData toolData, ImageList images, ToolClickEventHandler fallback, bool documentRelated, int position = -1)
		{
			// An item that already has an owner strip was placed before, so the call only updates
			// the tool; showing it on another strip is MirrorTool's job.
			ToolBase tool = CreateTool(toolData, images, fallback, documentRelated);
			if (tool.Item.Owner != null)
				return;
			ToolStrip strip = Strip(stripKey);
			// The test is Count > 1 because the caption label is item 0, so a group that starts
			// right after the label gets no separator.
			if (toolData.FirstInGroup && strip.Items.Count > 1)
				strip.Items.Add(new ToolStripSeparator());
			// Position counts the tools after the label, so it is shifted by one, and a position
			// at or past the end appends. For example, position 0 on a strip holding the label and
			// two tools inserts at index 1, before the first tool.
			if (position >= 0 && position + 1 < strip.Items.Count)
				strip.Items.Insert(position + 1, tool.Item);
			else
				strip.Items.Add(tool.Item);
		}

		/// <summary>Shows an existing tool a second time: a button on the strip of stripKey that clicks it.</summary>
		private void MirrorTool(string toolKey, string stripKey)
		{
			// Unknown keys are ignored, so mirroring a tool that does not exist yet does nothing.
			ToolBase tool = FindMainToolbarToolById(toolKey);
			if (tool == null)
				return;
			ToolStrip strip = Strip(stripKey);
			// There is no second copy on the tool's own strip, nor on a strip that already has an
			// item of that name, since mirrors are named by the tool key below.
			if (tool.Item.Owner == strip || strip.Items.ContainsKey(toolKey))
				return;
			// A popup mirror shares the original's drop-down rather than copying it. A push mirror
			// invokes the tool by key, so it follows later changes of the handler.
			ToolStripItem item = tool is PopupMenuTool ? (ToolStripItem)new ToolStripDropDownButton(tool.Caption, tool.Item.Image, null, toolKey) { DropDown = ((ToolStripDropDownButton)tool.Item).DropDown } : new ToolStripButton(tool.Caption, tool.Item.Image, (s, e) => InvokeToolClickEvent(toolKey), toolKey);
			item.ToolTipText = tool.Item.ToolTipText;
			item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			item.MouseUp += (s, e) => OnToolMouseUp(toolKey, e);
			// Enabled and visible state are copied once; later changes reach the mirror through
			// Items(key).
			item.Enabled = tool.Enabled;
			item.Available = tool.Visible;
			strip.Items.Add(item);
			if (!mirrors.TryGetValue(toolKey, out List<ToolStripItem> list))
				mirrors[toolKey] = list = new List<ToolStripItem>();
			list.Add(item);
		}

		private IEnumerable<ToolStripItem> Items(string key)
		{
			// The tool's own item comes first, then its mirrors; an unknown key with no mirrors
			// yields nothing.
			ToolBase tool = FindMainToolbarToolById(key);
			if (tool != null)
				yield return tool.Item;
			if (mirrors.TryGetValue(key, out List<ToolStripItem> list))
				foreach (ToolStripItem item in list)
					yield return item;
		}

		private void SetEnabled(string key, bool enable)
		{
			foreach (ToolStripItem item in Items(key))
				item.Enabled = enable;
		}

		private void RemoveTool(string key)
		{
			// The items are first taken into a list, so the enumeration is finished before any
			// strip is changed.
			foreach (ToolStripItem item in new List<ToolStripItem>(Items(key)))
				item.Owner?.Items.Remove(item);
			ToolBase tool = FindMainToolbarToolById(key);
			// Sub tools go first, each through PopupToolRemoveSubTool, which calls RemoveTool for
			// them in turn; the list is copied because that call changes popup.Tools.
			if (tool is PopupMenuTool popup)
				foreach (ToolBase sub in new List<ToolBase>(popup.Tools))
					PopupToolRemoveSubTool(key, sub.Key);
			if (tool != null)
				tools.Tools.Remove(key);
			mirrors.Remove(key);
			handlers.Remove(key);
			rightHandlers.Remove(key);
		}

		public ToolBase FindMainToolbarToolById(string toolId)
		{
			return toolId != null && tools.Tools.Contains(toolId) ? tools.Tools[toolId] : null;
		}

		public void InvokeToolClickEvent(string toolKey)
		{
			// A missing or null handler makes the click a no-op.
			if (!handlers.TryGetValue(toolKey, out ToolClickEventHandler handler) || handler == null)
				return;
			try
			{
				// The active view may be null; it is passed on as it is, together with the key
				// parsed back into a Guid.
				handler(Application.ActiveView, new Guid(toolKey));
			}
			catch (Exception ex)
			{
				// Exceptions are logged and shown in the status bar instead of reaching the
				// message loop.
				Logging.Log(this, "InvokeToolClickEvent", ex, LoggingType.Error);
				StatusText = ex.Message;
			}
		}

		/// <summary>A right click on a tool's button calls its right click handler: the tool's settings.</summary>
		private void OnToolMouseUp(string toolKey, MouseEventArgs e)
		{
			// Only a right button release with a non-null handler calls it; other buttons are
			// ignored here.
			if (e.Button == MouseButtons.Right && rightHandlers.TryGetValue(toolKey, out ToolRightClickEventHandler handler) && handler != null)
				handler(Application.ActiveView, new Guid(toolKey));
		}

		/// <summary>The tools of the program's own parts, each part in its file (MainForm.*.cs); after the core tools.</summary>
		internal void InitializeTools()
		{
			// New strips are added to the panel in order of first use, so this order also sets the
			// order of the strips these parts create.
			InitializeDrawingTools();
			InitializeViewTools();
			InitializeEditTools();
		}

		/// <summary>A push button of the Guid named key, captioned from Strings.</summary>
		private static ToolsData PushTool(string key, string caption, ToolClickEventHandler click, ToolRightClickEventHandler rightClick = null)
		{
			// ResourceHelper.GetGuid gives the tool's Guid for the name; the caption also serves
			// as the tooltip.
			return new ToolsData(ResourceHelper.GetGuid(key)) { ToolType = ToolsData.TypeOfTool.PushButton, ToolName = caption, ToolTipText = caption, ToolClickHandler = click, ToolRightClickHandler = rightClick };
		}

		partial void AddCommonCommands(ToolStripMenuItem file);
		partial void AddPrintCommands(ToolStripMenuItem file);
		partial void AddFoilCommands();
		partial void InitializeDrawingTools();
		partial void InitializeViewTools();
		partial void InitializeEditTools();

		public bool GetToolCheckedState(string toolKey)
		{
			// Returns false for unknown keys and for tools that are not toggle buttons.
			return FindMainToolbarToolById(toolKey) is StateButtonTool state && state.Checked;
		}

		public void SetToolCheckedState(string toolKey, bool checkedState)
		{
			// Both the tool and its mirror buttons are set, so every copy shows the same check.
			if (FindMainToolbarToolById(toolKey) is StateButtonTool state)
				state.Checked = checkedState;
			foreach (ToolStripItem item in Items(toolKey))
				if (item is ToolStripButton button)
					button.Checked = checkedState;
		}

		public void EditToolButtonState(string key, ToolButtonState buttonState)
		{
			foreach (ToolStripItem item in Items(key))
			{
				// Any state other than Enabled disables the items, and Hidden also hides them.
				item.Enabled = buttonState == ToolButtonState.Enabled;
				item.Available = buttonState != ToolButtonState.Hidden;
			}
		}

		public void CategoryAddTools(CategoryToolsData categoryToolData, ApplicationRibbonTabs ribbon, string ribbonGroupKey)
		{
			// The category's strip key is stored before its tools are placed, so CategoryAddTool
			// can add to the same strip later; for the None tab the category name becomes the key.
			categories[categoryToolData.CategoryID] = TabKey(ribbon, categoryToolData.CategoryName);
			foreach (ToolsData tool in categoryToolData.CategoryTools)
				PlaceTool(categories[categoryToolData.CategoryID], tool, categoryToolData.CategoryAndToolsImageList, categoryToolData.CategoryToolClickHandler, categoryToolData.DocumentRelated);
		}

		public void CategoryUpdateTool(ToolsData toolsData)
		{
			string key = toolsData.ToolID.ToString();
			if (FindMainToolbarToolById(key) != null)
				CreateTool(toolsData, null, handlers[key], documentTools.Contains(key));
		}

		public void CategoryAddTool(Guid categoryID, Guid parentToolID, ImageList toolImages, ToolsData toolData, ApplicationRibbonTabs ribbon, string ribbonGroupKey)
		{
			// The parent's handler, if any, becomes the fallback for the new tool; without a
			// parent it stays null.
			handlers.TryGetValue(parentToolID.ToString(), out ToolClickEventHandler fallback);
			// Under a popup parent the tool becomes a sub item. Otherwise it goes on its
			// category's strip, or on the ribbon tab's strip if the category is unknown.
			if (FindMainToolbarToolById(parentToolID.ToString()) is PopupMenuTool popup)
				AddSubTool(popup, toolData, toolImages, fallback, documentTools.Contains(popup.Key));
			else
				PlaceTool(categories.TryGetValue(categoryID, out string key) ? key : TabKey(ribbon, null), toolData, toolImages, fallback, false);
		}

		public void CategoryEnableTool(Guid guid, bool enable)
		{
			SetEnabled(guid.ToString(), enable);
		}

		public void CategoryEnableTool(string guidString, bool enable)
		{
			// A string that is not a Guid makes the Guid constructor throw a FormatException.
			CategoryEnableTool(new Guid(guidString), enable);
		}

		public void AddTemporaryHowButton(Cad.CyGUI.ButtonDescriptor buttonDescriptor)
		{
			// A How button is a mirror of an existing tool on the How strip; of the descriptor
			// only its Guid is used.
			MirrorTool(buttonDescriptor.ButtonGuid.ToString(), ApplicationToolbars.How.ToString());
		}

		public void RemoveTemporaryHowButton(Guid guid)
		{
			// Only the How strip's copy is removed, and it is dropped from mirrors so later enable
			// calls skip it; the tool itself stays.
			if (strips.TryGetValue(ApplicationToolbars.How.ToString(), out ToolStrip strip) && strip.Items.ContainsKey(guid.ToString()))
			{
				ToolStripItem item = strip.Items[guid.ToString()];
				strip.Items.Remove(item);
				if (mirrors.TryGetValue(guid.ToString(), out List<ToolStripItem> list))
					list.Remove(item);
			}
		}

		public void ModificationToolbarAddTool(string categoryName, int categoryImageIndex, ImageList categoryImages, ToolsData tool, ApplicationRibbonTabs ribbon, string ribbonGroupKey)
		{
			// An empty category name goes to the Modification strip; the ribbon arguments are not
			// used here.
			if (string.IsNullOrEmpty(categoryName))
				categoryName = ApplicationToolbars.Modification.ToString();
			if (!modificationCategories.Contains(categoryName))
				modificationCategories.Add(categoryName);
			// This writes the category's image index into the caller's ToolsData when the tool has
			// none of its own.
			if (tool.ToolImageIndex < 0)
				tool.ToolImageIndex = categoryImageIndex;
			PlaceTool(categoryName, tool, categoryImages, null, true);
		}

		public void ModificationToolbarSelectCategory(string categoryName)
		{
			// Unknown names leave visibility as it is.
			if (categoryName == null || !modificationCategories.Contains(categoryName))
				return;
			// Strip makes a strip for any listed category not yet placed, so each one has a strip
			// to show or hide.
			foreach (string name in modificationCategories)
				Strip(name).Visible = name == categoryName;
		}

		public void ToolbarAddTools(ToolbarToolsData toolbarToolsData)
		{
			foreach (ToolsData tool in toolbarToolsData.ToolbarTools)
				PlaceTool(toolbarToolsData.ApplicationToolbar.ToString(), tool, toolbarToolsData.ToolbarToolsImageList, toolbarToolsData.ToolbarToolClickHandler, toolbarToolsData.DocumentRelated);
		}

		public void ToolbarAddTool(ApplicationToolbars toolBar, List<Image> toolImages, ToolsData toolDescriptor, int position)
		{
			// A new image list per call wraps the given images, so ToolImageIndex indexes into
			// toolImages.
			ImageList images = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
			if (toolImages != null)
				images.Images.AddRange(toolImages.ToArray());
			// Position is counted from the first tool after the strip's label; see PlaceTool.
			PlaceTool(toolBar.ToString(), toolDescriptor, images, null, false, position);
		}

		public void ToolbarAddExistingTools(List<string> toolkeys, ApplicationToolbars toolbar, ApplicationRibbonTabs ribbonTab, string ribbonGroupKey)
		{
			foreach (string key in toolkeys)
				MirrorTool(key, TabKey(ribbonTab, toolbar.ToString()));
		}

		public void ToolbarRemoveTool(ApplicationToolbars toolBar, Guid toolGuid)
		{
			RemoveTool(toolGuid.ToString());
		}

		public void ToolbarEnableTool(ApplicationToolbars toolBar, Guid toolGuid, bool enable)
		{
			SetEnabled(toolGuid.ToString(), enable);
		}

		public void ToolbarSetVisibility(ApplicationToolbars toolbar, bool visible, bool checkUserSettings)
		{
			// Strip may create an empty, labelled strip just to set its visibility.
			Strip(toolbar.ToString()).Visible = visible;
		}

		public void QuickAccessToolBarAddExistingTools(Guid key)
		{
			// The quick access bar is the Standard strip, which gets a mirror of the tool.
			MirrorTool(key.ToString(), ApplicationToolbars.Standard.ToString());
		}

		public void RibbonTabAddTool(string categoryName, int categoryImageIndex, ImageList categoryImages, ToolsData tool, ApplicationRibbonTabs ribbon, string ribbonGroupKey, bool createSuMenu)
		{
			if (tool.ToolImageIndex < 0)
				tool.ToolImageIndex = categoryImageIndex;
			// Without a ribbon tab the category name is the strip key, and with both missing the
			// plug-in strip is used.
			PlaceTool(TabKey(ribbon, categoryName), tool, categoryImages, null, false);
		}

		public void RibbonToolAddPopupMenu(ImageList images, ToolsData tool, string parentToolId, bool cretaSubPopupMenus = false)
		{
			if (FindMainToolbarToolById(parentToolId) is PopupMenuTool popup)
				AddSubTool(popup, tool, images, handlers[parentToolId], documentTools.Contains(parentToolId));
		}

		public void RibbonTabAddExistingTool(string toolKey, string ribbonTabKey, string ribbonGroupKey)
		{
			MirrorTool(toolKey, ribbonTabKey);
		}

		public void RibbonTabAddGroup(string ribbonTabKey, RibbonGroupData newGroup, ImageList imageList)
		{
			foreach (ToolsData tool in newGroup.ToolsDataList)
				PlaceTool(ribbonTabKey, tool, imageList, null, newGroup.DocumentRelated);
			foreach (PlugInMenuEntry entry in newGroup.PluginMenuEntries)
				AddPlugInMenuEntry(entry);
		}

		public void AddRibbonTabWithExistingTools(RibbonTabData ribbonTabData)
		{
			foreach (RibbonGroupData group in ribbonTabData.Groups)
				foreach (ToolsData tool in group.ToolsDataList)
					MirrorTool(tool.ToolID.ToString(), ribbonTabData.RibbonText ?? ribbonTabData.RibbonId);
		}

		public void PopupToolAddSubTool(string toolID, ToolsData subTool)
		{
			if (FindMainToolbarToolById(toolID) is PopupMenuTool popup)
				AddSubTool(popup, subTool, null, handlers[toolID], documentTools.Contains(toolID));
		}

		public void PopupToolRemoveSubTool(string toolID, string subToolId)
		{
			if (FindMainToolbarToolById(toolID) is PopupMenuTool popup && popup.Tools.Contains(subToolId))
				popup.Tools.Remove(subToolId);
			// RemoveTool runs even when no popup was found, so the sub tool leaves the manager
			// either way.
			RemoveTool(subToolId);
		}
		#endregion

		#region plug-in menus
		public void AddPlugInMenuEntry(PlugInMenuEntry menuEntry)
		{
			// A plug-in defined category or sub category uses the entry's custom text; the others
			// use the enum name.
			string category = menuEntry.Category == MenuCategories.PlugInDefined ? menuEntry.CustomCategory : menuEntry.Category.ToString();
			ToolStripMenuItem top = null;
			// Top menus are matched by text without mnemonic ampersands, so "File" joins "&File".
			// The loop doesn't stop, so with two matches the last one is used.
			foreach (ToolStripItem item in menu.Items)
				if (item.Text.Replace("&", "") == category)
					top = (ToolStripMenuItem)item;
			top = top ?? AddMenu(category);
			ToolStripItemCollection target = top.DropDownItems;
			string sub = menuEntry.SubCategory == SubMenuCategories.PlugInDefined ? menuEntry.CustomSubCategory : menuEntry.SubCategory.ToString();
			// A sub menu is made once, named by its text, and reused by later entries of the same
			// sub category.
			if (!string.IsNullOrEmpty(sub))
			{
				if (!target.ContainsKey(sub))
					target.Add(new ToolStripMenuItem(sub) { Name = sub });
				target = ((ToolStripMenuItem)target[sub]).DropDownItems;
			}
			target.Add(PlugInMenuItem(menuEntry));
		}

		private ToolStripMenuItem PlugInMenuItem(PlugInMenuEntry entry)
		{
			// The item's name holds the entry key, which lets it be found by key.
			ToolStripMenuItem item = new ToolStripMenuItem(entry.Name) { Name = entry.Key, CheckOnClick = entry.IsCheckable };
			if (entry.ImageIndex >= 0 && entry.ImageIndex < plugInImages.Images.Count)
				item.Image = plugInImages.Images[entry.ImageIndex];
			// An entry with sub entries is only a submenu and gets no click handler of its own.
			if (entry.SubEntries != null && entry.SubEntries.Count > 0)
				foreach (PlugInMenuEntry sub in entry.SubEntries)
					item.DropDownItems.Add(PlugInMenuItem(sub));
			else
				item.Click += (s, e) => entry.EventHandler?.Invoke(Application.ActiveView, entry.Key);
			// Entries not marked Always join documentItems and are enabled only while a document
			// is open.
			if (entry.Activate != MenuEntryActivation.Always)
				documentItems.Add(item);
			return item;
		}

		public int AddPlugInMenuImage(Image menuImage, Color transparentColor)
		{
			// The returned index is what plug-in entries later give as their ImageIndex.
			return plugInImages.Images.Add(menuImage, transparentColor);
		}

		public void PlugInMenubarAddMenu(Guid menuID, string menuText, Image menuImage, string ribbon, string ribbonGroup)
		{
			// Adding the same menu id twice throws instead of replacing the menu.
			if (plugInMenus.ContainsKey(menuID))
				throw new BaseArgumentException("Menu already added.", "menuID");
			plugInMenus[menuID] = AddMenu(menuText);
			plugInMenus[menuID].Image = menuImage;
		}

		public void PlugInMenubarRemoveMenu(Guid menuID)
		{
			if (plugInMenus.TryGetValue(menuID, out ToolStripMenuItem item))
			{
				menu.Items.Remove(item);
				plugInMenus.Remove(menuID);
			}
		}

		public void PlugInMenubarAddMenuEntries(Guid menuID, ImageList entryImages, MenuEntryList menuEntryList)
		{
			if (plugInMenus.TryGetValue(menuID, out ToolStripMenuItem top))
				AddMenuEntries(top.DropDownItems, entryImages, menuEntryList);
		}

		private void AddMenuEntries(ToolStripItemCollection target, ImageList images, MenuEntryList entries)
		{
			foreach (MenuEntry entry in entries)
			{
				// A separator is placed only between entries, never at the top of an empty menu.
				if (entry.FirstInGroup && target.Count > 0)
					target.Add(new ToolStripSeparator());
				// Entries are named by their Guid string so FindEntry can locate them.
				ToolStripMenuItem item = new ToolStripMenuItem(entry.Text) { Name = entry.EntryID.ToString() };
				if (entry.ImageIndex >= 0 && entry.ImageIndex < images.Images.Count)
					item.Image = images.Images[entry.ImageIndex];
				if (entry.MenuEntryType == MenuEntry.EntryType.StateEntry)
				{
					item.CheckOnClick = true;
					item.Checked = entry.InitiallyChecked;
				}
				if (entry.SubMenuEntries != null && entry.SubMenuEntries.Count > 0)
					AddMenuEntries(item.DropDownItems, images, entry.SubMenuEntries);
				else
					item.Click += (s, e) => entry.ClickHandler?.Invoke(Application.ActiveView, entry.EntryID, item.Checked);
				if (entry.DocumentRelated)
					documentItems.Add(item);
				target.Add(item);
			}
		}

		private ToolStripItem FindEntry(Guid menuID, Guid menuEntryID)
		{
			if (!plugInMenus.TryGetValue(menuID, out ToolStripMenuItem top))
				return null;
			// The search goes down through sub menus by the entry's Guid string, and the first
			// match is taken.
			ToolStripItem[] found = top.DropDownItems.Find(menuEntryID.ToString(), true);
			return found.Length > 0 ? found[0] : null;
		}

		public void PlugInMenubarRemoveEntry(Guid menuID, Guid menuEntryID)
		{
			ToolStripItem item = FindEntry(menuID, menuEntryID);
			// An unknown entry gives null, which the null-conditional and the list removal both
			// pass over.
			item?.Owner.Items.Remove(item);
			documentItems.Remove(item);
		}

		public void PlugInMenubarEnableEntry(Guid menuID, Guid menuEntryID, bool enable)
		{
			ToolStripItem item = FindEntry(menuID, menuEntryID);
			if (item != null)
				item.Enabled = enable;
		}

		public string GetMenuEntryKey(string menuEntry, int index)
		{
			// For example, ("Zoom", 2) gives "Zoom#2".
			return string.Format("{0}#{1}", menuEntry, index);
		}
		#endregion

		#region toolbox
		public void AddToolboxItem(ToolboxItemData itemData)
		{
			// Adding a key again replaces its data; a visible item is shown at once.
			toolboxItems[itemData.Key] = itemData;
			if (itemData.Visible)
				ShowToolboxItem(itemData.Key);
		}

		private TabPage PageOf(Control control)
		{
			// Each page holds one control, so the page is found by that control.
			foreach (TabPage page in toolbox.TabPages)
				if (page.Controls.Contains(control))
					return page;
			return null;
		}

		public bool HideToolboxItem(string key)
		{
			if (!toolboxItems.TryGetValue(key, out ToolboxItemData data))
				return false;
			TabPage page = PageOf(data.Control);
			if (page != null)
				toolbox.TabPages.Remove(page);
			// The pane hides once its last page is gone.
			toolbox.Visible = toolbox.TabPages.Count > 0;
			return true;
		}

		public bool ShowToolboxItem(string key)
		{
			if (!toolboxItems.TryGetValue(key, out ToolboxItemData data))
				return false;
			// A page is made only on first show, so showing an item twice doesn't duplicate its
			// page.
			if (PageOf(data.Control) == null)
			{
				TabPage page = new TabPage(data.Text);
				data.Control.Dock = DockStyle.Fill;
				page.Controls.Add(data.Control);
				toolbox.TabPages.Add(page);
			}
			toolbox.Visible = true;
			return true;
		}

		public void ActivateToolboxItem(Control control)
		{
			TabPage page = PageOf(control);
			if (page != null)
				toolbox.SelectedTab = page;
		}

		public void RemoveToolboxItem(Control control)
		{
			TabPage page = PageOf(control);
			if (page != null)
				toolbox.TabPages.Remove(page);
			// Every key with this control is dropped; the values are copied first because the
			// dictionary changes inside the loop.
			foreach (ToolboxItemData data in new List<ToolboxItemData>(toolboxItems.Values))
				if (data.Control == control)
					toolboxItems.Remove(data.Key);
			toolbox.Visible = toolbox.TabPages.Count > 0;
		}

		/// <summary>The toolbox pane is the one docked pane; unpinned it gives its room to the views.</summary>
		public void UnPinDockManager()
		{
			toolbox.Visible = false;
		}
		#endregion

		#region undo lists
		private void UpdateUndoItems()
		{
			Cad.CyCore.UndoRedo.UndoManager undo = Application.ActiveDocument?.DocUndoManager;
			// Enabled state comes from the active document's undo manager, while the captions come
			// from the lists kept by the Add and Remove calls below.
			undoItem.Enabled = undo != null && undo.CanDoUndo();
			redoItem.Enabled = undo != null && undo.CanDoRedo();
			// For example, with undoList ["Move", "Draw"] the item reads "&Undo Move".
			undoItem.Text = undoList.Count > 0 ? "&Undo " + undoList[0] : "&Undo";
			redoItem.Text = redoList.Count > 0 ? "&Redo " + redoList[0] : "&Redo";
			Fill(undoHistory, undoList);
			Fill(redoHistory, redoList);
		}

		private static void Fill(ToolStripMenuItem history, List<string> list)
		{
			history.DropDownItems.Clear();
			// History entries are disabled, since they only show what lies on the stack.
			foreach (string text in list)
				history.DropDownItems.Add(text).Enabled = false;
			history.Enabled = list.Count > 0;
		}

		public void AddToUndoListBox(string undoText)
		{
			// Inserting at 0 keeps the newest first, so the index given to the Remove calls counts
			// from the newest.
			undoList.Insert(0, undoText);
			UpdateUndoItems();
		}

		public void AddToRedoListBox(string redoText)
		{
			redoList.Insert(0, redoText);
			UpdateUndoItems();
		}

		public void RemoveFromUndoListBox(int index)
		{
			undoList.RemoveAt(index);
			UpdateUndoItems();
		}

		public void RemoveFromRedoListBox(int index)
		{
			redoList.RemoveAt(index);
			UpdateUndoItems();
		}

		public void ClearUndoListBox()
		{
			undoList.Clear();
			UpdateUndoItems();
		}

		public void ClearRedoListBox()
		{
			redoList.Clear();
			UpdateUndoItems();
		}

		public void EnableUndoButton(bool enabled)
		{
			// This sets the item directly; the next UpdateUndoItems recomputes it from the undo
			// manager.
			undoItem.Enabled = enabled;
		}

		public void EnableRedoButton(bool enabled)
		{
			redoItem.Enabled = enabled;
		}
		#endregion

		#region views
		public IView CreateView(Document document, ViewMan viewMan, BFoil activeFoil, bool fullscreen)
		{
			// Each new view gets a fresh Guid; RecreateView keeps the stored one.
			ViewForm form = new ViewForm(this, document, Guid.NewGuid());
			BView viewFoil;
			// A 2D view manager gets a 2D view foil with default properties and a ViewMap2D.
			// Anything else is cast to ViewManGeo for a 3D map, and that cast throws for other
			// kinds.
			if (viewMan is ViewMan2D viewMan2D)
			{
				viewFoil = new BView2D(form, document, Strings.strView, new WorkingPlane(Strings.strView), View2DProperties.CreateDefaultPropertiesList(Strings.strView, viewMan2D));
				form.ViewMap = new ViewMap2D(form, viewMan2D);
			}
			else
			{
				// The 3D view foil's property list is a new View3DProperties followed by the
				// setting objects of Application.VisuSettings.
				viewFoil = new BView3D(form, document, Strings.strView3DSingular, new WorkingPlane(Strings.strView3DSingular), new ArrayList { new View3DProperties { ObjectName = Strings.strView3DSingular }, Application.VisuSettings.View, Application.VisuSettings.Snap3d, Application.VisuSettings.SunAndMoon, Application.VisuSettings.Raytrace, Application.VisuSettings.Walkthrough });
				form.ViewMap = new ViewMap3D(form, (ViewManGeo)viewMan);
			}
			form.ViewMap.ViewFoil = viewFoil;
			// Without a given active foil, the view's own foil is the active one.
			form.ViewMap.ActiveFoil = activeFoil ?? viewFoil;
			// A view manager already in the document is not added again, so several views can
			// share one.
			if (!document.ViewManContainer.Contains(viewMan))
				document.AddViewMan(viewMan);
			document.AddFoil(viewFoil, true);
			// ShowView initialises the view map, which has to happen before the objects are
			// inserted below.
			IView view = ShowView(form, null, fullscreen);
			// A new view starts empty (a 2D one's applied data re-inserts only a changed scale or
			// flags), so it takes the document's objects here, as a loaded view does after RecreateView.
			viewMan.InsertAllObjects();
			return view;
		}

		public IView RecreateView(Document document, ViewMan viewMan, Guid viewGuid, CyFormProps formProps, Guid activeFoilGuid, BView viewFoil)
		{
			// An empty stored Guid is replaced by a fresh one.
			ViewForm form = new ViewForm(this, document, viewGuid == Guid.Empty ? Guid.NewGuid() : viewGuid);
			// Unlike CreateView, no view foil is made or added and no objects are inserted here:
			// the loaded document already holds the foil, which is passed in as viewFoil.
			if (viewMan is ViewManFrontView frontViewMan)
				form.ViewMap = new Cad.CyCore.V2D.FrontViewMap2D(form, frontViewMan);
			else if (viewMan is ViewMan2D viewMan2D)
				form.ViewMap = new ViewMap2D(form, viewMan2D);
			else
				form.ViewMap = new ViewMap3D(form, (ViewManGeo)viewMan);
			form.ViewMap.ViewFoil = viewFoil;
			// The stored active foil is looked up by its Guid; if it is missing or not a foil, the
			// view's own foil becomes active.
			form.ViewMap.ActiveFoil = (document.FindBaseObjectByGuid(activeFoilGuid) as BFoil) ?? viewFoil;
			return ShowView(form, formProps, false);
		}

		private IView ShowView(ViewForm form, CyFormProps formProps, bool fullscreen)
		{
			form.Document.Views.Add(form);
			// Stored bounds and state, when given, are applied before the form is shown.
			formProps?.ApplyTo(form);
			if (fullscreen)
				form.WindowState = FormWindowState.Maximized;
			// A restored view that was saved hidden is created but not shown.
			if (formProps == null || formProps.Visible)
				form.Show();
			// The map is initialised after Show with a default extent of -10 to 10 on each axis.
			form.ViewMap.InitViewMap(new Vector3(-10, -10, -10), new Vector3(10, 10, 10));
			return form;
		}

		/// <summary>
		/// The cast assumes that the view map's form is a WinForms Form.
		/// </summary>
		public void CloseView(IView view)
		{
			((Form)view.ViewMap.ViewForm).Close();
		}

		public void AddCustomView(CyBaseChild childView)
		{
			childView.MdiParent = this;
			childView.Show();
		}

		public void RemoveCustomView(CyBaseChild childView)
		{
			childView.Close();
		}

		private void OnMdiChildActivate(object sender, EventArgs e)
		{
			// Only view windows are reported to the application, but custom child windows still
			// refresh the UI.
			if (ActiveMdiChild is IView view)
				Application.OnMdiChildActivate(view);
			UpdateUI();
		}

		/// <summary>Asks documents and plug-ins once; after that every view closes without asking again, and a close already cancelled asks nothing.</summary>
		internal void PrepareClosing(CancelEventArgs e)
		{
			// A later call, such as from each child after the main window agreed, or a close
			// already cancelled, returns at once.
			if (closing || e.Cancel)
				return;
			// Documents are asked first, and plug-ins only when no document has cancelled.
			Application.OnMdiParentClosing(e);
			if (!e.Cancel)
				Application.NotifyPlugInsApplicationClosing(e);
			// The flag is set only when nobody cancelled, so a refused close asks again next time.
			closing = !e.Cancel;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// This runs before the base call, so the closing questions come before the FormClosing
			// event handlers.
			PrepareClosing(e);
			base.OnFormClosing(e);
		}
		#endregion
	}

	/// <summary>
	/// An MDI child that shows one view of a document: hands its window events to its view map.
	/// </summary>
	internal class ViewForm : Form, IView, ICyPersistFormProps
	{
		private readonly MainForm mainForm;
		/// <summary>
		/// Set through ViewMapHook; when it returns a map, that map gets the events instead of
		/// ViewMap.
		/// </summary>
		private ViewMapHookDelegate hook;

		public ViewForm(MainForm mainForm, Document document, Guid viewGuid)
		{
			this.mainForm = mainForm;
			Document = document;
			ViewGuid = viewGuid;
			MdiParent = mainForm;
			ClientSize = new Size(640, 440);
			BackColor = Color.White;
			AllowDrop = true;
			// The timer's ticks go to the map, and the timer is disposed when the form is closed.
			FormTimer = new Timer();
			// Each handler reads Map when the event fires, so a hook set later redirects events
			// without re-subscribing, and events that come before a map exists are dropped.
			FormTimer.Tick += (s, e) => Map?.OnFormTimer(s, e);
			Paint += (s, e) => Map?.OnPaint(s, e);
			SizeChanged += (s, e) => Map?.OnSizeChanged(s, e);
			VisibleChanged += (s, e) => Map?.OnVisibleChanged(s, e);
			Activated += (s, e) => Map?.OnActivated(s, e);
			Deactivate += (s, e) => Map?.OnDeactivated(s, e);
			MouseEnter += (s, e) => Map?.OnMouseEnter(s, e);
			MouseLeave += (s, e) => Map?.OnMouseLeave(s, e);
			MouseMove += (s, e) => Map?.OnMouseMove(s, e);
			MouseDown += (s, e) => Map?.OnMouseDown(s, e);
			MouseWheel += (s, e) => Map?.OnMouseWheel(s, e);
			DoubleClick += (s, e) => Map?.OnDoubleClick(s, e);
			KeyDown += (s, e) => Map?.OnKeyDown(s, e);
			KeyUp += (s, e) => Map?.OnKeyUp(s, e);
			DragDrop += (s, e) => Map?.OnDragDrop(s, e);
			DragEnter += (s, e) => Map?.OnDragEnter(s, e);
			DragLeave += (s, e) => Map?.OnDragLeave(s, e);
			DragOver += (s, e) => Map?.OnDragOver(s, e);
			GiveFeedback += (s, e) => Map?.OnDragGiveFeedback(s, e);
			QueryContinueDrag += (s, e) => Map?.OnQueryContinueDrag(s, e);
			// Mouse-up has its own method because a right click also builds the context menu.
			MouseUp += OnViewMouseUp;
		}

		/// <summary>The view map that gets the events: the hooked one if a hook supplies one.</summary>
		private IViewMap Map
		{
			// If the hook returns null, or there is no hook, the form's own ViewMap gets the
			// events.
			get { return hook?.Invoke() ?? ViewMap; }
		}

		private void OnViewMouseUp(object sender, MouseEventArgs e)
		{
			// A right click hands a new, empty context menu to the map, and the menu is shown only
			// if the map filled it.
			ContextMenuStrip contextMenu = e.Button == MouseButtons.Right ? new ContextMenuStrip() : null;
			Map?.OnMouseUp(sender, e, contextMenu);
			if (contextMenu != null && contextMenu.Items.Count > 0)
				contextMenu.Show(this, e.Location);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// The map sees the key first and base processing runs only if it declines, so view
			// shortcuts take precedence over dialog keys.
			return (Map != null && Map.ProcessDialogKey(keyData)) || base.ProcessDialogKey(keyData);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Once a view map exists the background is not erased, and all painting is left to the
			// map.
			if (ViewMap == null)
				base.OnPaintBackground(e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// When the main window closes, every child runs PrepareClosing; after the first
			// agreement the flag is set and the later calls return at once.
			if (e.CloseReason == CloseReason.MdiFormClosing)
				mainForm.PrepareClosing(e);
			// Each later step runs only while nobody has cancelled: first the application, then
			// the view map.
			if (!e.Cancel)
				Application.OnMdiChildClosing(this, e);
			if (!e.Cancel)
				ViewMap.OnClosing(this, e);
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The application and the map are told after the base closed event, and the timer is
			// disposed last.
			base.OnFormClosed(e);
			Application.OnMdiChildClosed(this);
			ViewMap.OnClosed(this, e);
			FormTimer.Dispose();
		}

		public Guid ViewGuid { get; }

		public bool IsGraphicView
		{
			// Every ViewForm reports itself as a graphic view.
			get { return true; }
		}

		public Document Document { get; }

		public BFoil ActiveFoil
		{
			// Null until a view map has been assigned.
			get { return ViewMap?.ActiveFoil; }
		}

		public IViewMap ViewMap { get; set; }

		public string ViewName
		{
			get { return Text; }
			set { Text = value; }
		}

		ICyPersistFormProps IView.FormProps
		{
			// The explicit interface member returns the form itself as the persisting object,
			// while the public FormProps below returns a snapshot.
			get { return this; }
		}

		/// <summary>The window's current bounds, state and visibility.</summary>
		public CyFormProps FormProps
		{
			get
			{
				// A new snapshot is read on every call, so changes to it don't reach the window.
				CyFormProps props = new CyFormProps();
				props.ReadFrom(this);
				return props;
			}
		}

		public Timer FormTimer { get; }

		public ViewMapHookDelegate ViewMapHook
		{
			// The hook can only be set, and setting null restores ViewMap as the event target.
			set { hook = value; }
		}
	}
}
