using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using Cad.CyVisu.SceneGraph;
using Cad.CyCore.Collections;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyUtil;
using Cad.MiveTro;

namespace Cad.CyCore
{
	#region InsertObjectsEventArgs

	/// <summary>
	/// EventArgs for the <see cref="Document.ObjectsInserting"/> and <see cref="Document.ObjectsInserted"/> events.
	/// </summary>
	public class InsertObjectsEventArgs : EventArgs
	{
		#region Fields (7) 

			/// <summary>
			/// Objects that should be inserted.
			/// </summary>
		private BaseObjectCollList iObjectList;
		private DocumentCancelEventArgs iCancelEventArgs;
		private bool iReactive;
		private bool iFromUndo;
		private BaseObjectCollList iResultList1;
		private BaseObjectCollList iResultList2;
		private BaseObjectCollList iResultList3;
		#endregion Fields 

		#region Constructors (1) 

		public InsertObjectsEventArgs(Document doc, BaseObjectCollList objectList, bool reactive, bool fromUndo)
		{
			iObjectList = objectList;
			// Each event args object carries its own cancel args for the document, so a handler
			// can cancel this one operation.
			iCancelEventArgs = new DocumentCancelEventArgs(doc, null);
			iReactive = reactive;
			iFromUndo = fromUndo;
			// ResultList1 starts as a copy of the requested objects, while ResultList2 and
			// ResultList3 start empty. Handlers can edit them without changing Objects.
			iResultList1 = new BaseObjectCollList(iObjectList);
			iResultList2 = new BaseObjectCollList();
			iResultList3 = new BaseObjectCollList();
		}

		#endregion Constructors 

		#region Properties (6) 

			/// <summary>
			/// Objects that should be inserted.
			/// </summary>
		public BaseObjectCollList Objects { get { return iObjectList; } }
		public DocumentCancelEventArgs CancelEventArgs { get { return iCancelEventArgs; } }
		public bool Reactive { get { return iReactive; } }
		public bool FromUndo { get { return iFromUndo; } }
		public BaseObjectCollList ResultList1 { get { return iResultList1; } }
		public BaseObjectCollList ResultList2 { get { return iResultList2; } }
		public BaseObjectCollList ResultList3 { get { return iResultList3; } }
		#endregion Properties 

	}

	#endregion InsertObjectsEventArgs

	#region RemoveObjectsEventArgs

	/// <summary>
	/// EventArgs for the <see cref="Document.ObjectsRemoving"/> and <see cref="Document.ObjectsRemoved"/> events.
	/// </summary>
	public class RemoveObjectsEventArgs : EventArgs
	{
		/// <summary>
		/// Describes the reason of the remove.
		/// </summary>
		public enum RemoveType
		{
			/// <summary>
			/// The default remove.
			/// </summary>
			Default = 0,
			/// <summary>
			/// The document itself will be removed.
			/// </summary>
			DocumentRemove = 1,
			/// <summary>
			/// The objects will be removed because they are deleted.
			/// </summary>
			Delete = 2
		}

		#region Fields (8) 

		private BaseObjectCollList iObjectList;
		private DocumentCancelEventArgs iCancelEventArgs;
		private bool iReactive;
		private bool iFromUndo;
		private RemoveType iType;
		private BaseObjectCollList iResultList1;
		private BaseObjectCollList iResultList2;
		private BaseObjectCollList iResultList3;
		#endregion Fields 

		#region Constructors (2) 

		public RemoveObjectsEventArgs(Document doc, BaseObjectCollList objectList, bool reactive, bool fromUndo)
		{
			iObjectList = objectList;
			iCancelEventArgs = new DocumentCancelEventArgs(doc, null);
			iReactive = reactive;
			iFromUndo = fromUndo;
			iType = RemoveObjectsEventArgs.RemoveType.Default;
			// ResultList1 starts as a copy of the requested objects, while ResultList2 and
			// ResultList3 start empty. Handlers can edit them without changing Objects.
			iResultList1 = new BaseObjectCollList(iObjectList);
			iResultList2 = new BaseObjectCollList();
			iResultList3 = new BaseObjectCollList();
		}

		public RemoveObjectsEventArgs(Document doc, BaseObjectCollList objectList, bool reactive, bool fromUndo, RemoveObjectsEventArgs.RemoveType type)
		{
			iObjectList = objectList;
			iCancelEventArgs = new DocumentCancelEventArgs(doc, null);
			iReactive = reactive;
			iFromUndo = fromUndo;
			iType = type;
			iResultList1 = new BaseObjectCollList(iObjectList);
			iResultList2 = new BaseObjectCollList();
			iResultList3 = new BaseObjectCollList();
		}

		#endregion Constructors 

		#region Properties (7) 

		public BaseObjectCollList Objects { get { return iObjectList; } }
		public DocumentCancelEventArgs CancelEventArgs { get { return iCancelEventArgs; } }
		public bool Reactive { get { return iReactive; } }
		public bool FromUndo { get { return iFromUndo; } }
		public RemoveObjectsEventArgs.RemoveType Type { get { return iType; } }
		public BaseObjectCollList ResultList1 { get { return iResultList1; } }
		public BaseObjectCollList ResultList2 { get { return iResultList2; } }
		public BaseObjectCollList ResultList3 { get { return iResultList3; } }
		#endregion Properties 
	}

	#endregion RemoveObjectsEventArgs

	#region ChangeObjectsEventArgs

	/// <summary>
	/// EventArgs for the <see cref="Document.ObjectsChanging"/> and <see cref="Document.ObjectsChanged"/> events.
	/// </summary>
	public class ChangeObjectsEventArgs : EventArgs
	{
		#region Fields (2) 

		private BaseObjectCollList iObjectList;
		private DocumentCancelEventArgs iCancelEventArgs;
		#endregion Fields 

		#region Constructors (1) 

		public ChangeObjectsEventArgs(Document doc, BaseObjectCollList objectList)
		{
			iObjectList = objectList;
			iCancelEventArgs = new DocumentCancelEventArgs(doc, null);
		}

		#endregion Constructors 

		#region Properties (2) 

		public BaseObjectCollList Objects { get { return iObjectList; } }
		public DocumentCancelEventArgs CancelEventArgs { get { return iCancelEventArgs; } }
		#endregion Properties 
	}

	#endregion ChangeObjectsEventArgs

	#region SelectObjectEventArgs

	/// <summary>
	/// EventArgs for the <see cref="Document.SelectObject"/> event.
	/// </summary>
	public class SelectObjectEventArgs : EventArgs
	{
			#region Fields (4)

			private BaseObject iSelectedObject;
			private readonly Vector3 iBangPoint;
			private readonly IViewMapGeo iViewMap;
			private readonly CancelEventArgs iCancelEventArgs;

			#endregion Fields
		
		public SelectObjectEventArgs(Vector3 bangPoint, IViewMapGeo viewMap)
		{
			// Starts empty. A handler sets BaseObject to report the object hit at BangPoint.
			iSelectedObject = null;
			iBangPoint = bangPoint;
			iViewMap = viewMap;
			iCancelEventArgs = new CancelEventArgs();
		}

			#region Properties (4)

			public BaseObject BaseObject { get { return iSelectedObject; } set { iSelectedObject = value; } }
			public CancelEventArgs CancelEventArgs { get { return iCancelEventArgs; } }
			public Vector3 BangPoint { get { return iBangPoint; } }
			public IViewMapGeo ViewMap { get { return iViewMap; } }

			#endregion Properties
	}

	#endregion SelectObjectEventArgs

	#region ReroutePropertiesDialogEventArgs

	/// <summary>
	/// EventArgs for the <see cref="Document.RouteProperties"/> and <see cref="Document.RouteProperties"/> events.
	/// </summary>
	public class ReroutePropertiesDialogEventArgs : EventArgs
	{
		#region Fields (7) 

		private readonly IViewMap iViewMap;
		private Document iDoc;
		private BaseObjectCollList iSelectedObjectList;
		private BaseObjectCollList iChangedObjectList;
		/// <summary>
		/// Stays Cancel unless a handler sets another result.
		/// </summary>
		private DialogResult iDialogResult = DialogResult.Cancel;
		private DocumentCancelEventArgs iCancelEventArgs;
		public bool called; // Used by system internally
		#endregion Fields 

		#region Constructors (1) 

		public ReroutePropertiesDialogEventArgs(Document doc, BaseObjectCollList objectList, IViewMap viewMap)
		{
			iDoc = doc;
			iSelectedObjectList = new BaseObjectCollList();
			// The selection is copied, so later changes to the caller's list do not change
			// SelectedObjects.
			iSelectedObjectList.AddRange(objectList);
			iViewMap = viewMap;
			iCancelEventArgs = new DocumentCancelEventArgs(doc, null);
			iChangedObjectList = new BaseObjectCollList();
		}

		#endregion Constructors 

		#region Properties (5) 

		public Document Doc { get { return iDoc; } }
		public BaseObjectCollList SelectedObjects { get { return iSelectedObjectList; } }
		public BaseObjectCollList ChangedObjects { get { return iChangedObjectList; } }
		public CancelEventArgs CancelEventArgs { get { return iCancelEventArgs; } }
		public DialogResult DialogResult { get { return iDialogResult; } set { iDialogResult = value; } }
		#endregion Properties 
	}

	#endregion ReroutePropertiesDialogEventArgs

	#region FoilProperties

	/// <summary>
	/// This class contains the properties of <see cref="BFoil"/> objects.
	/// </summary>
	[Serializable()]
	public class FoilProperties : BaseProperties, ICyDialogPageProvider
	{
			#region Fields (2)

			/// <summary>
		/// Stores <see cref="Level"/>.
		/// </summary>
		private double iLevel;
		private double iLevelAboveSea;

			#endregion Fields
		
		#region Constructors (2) 

			/// <summary>
			/// Initializes a new instance of the <see cref="FoilProperties"/> class.
			/// </summary>
			public FoilProperties() : base(typeof(BFoil), 0)
			{
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="FoilProperties"/> class.
			/// </summary>
			/// <param name="source">the <see cref="FoilProperties"/> to copy.</param>
			public FoilProperties(FoilProperties source)
				: base(source)
			{
				// The check runs only after base(source) has already received the argument.
				if (source == null)
					throw new BaseArgumentNullException("source", "Trying to initialize a 'FoilProperties' object using a null reference.");
				// Copy member values
				source.CopyValuesToInternal(this);
			}

			#endregion Constructors 

			#region Properties (2)

			/// <summary>
			/// To use or get the level of a foil.
			/// </summary>
			public double Level
			{
				get { return iLevel; }
				set { iLevel = value; }
			}

			public double LevelAboveSea
			{
				get { return iLevelAboveSea; }
				set { iLevelAboveSea = value; }
			}

			#endregion Properties

		#region Overrides (3) 



			private void CopyValuesToInternal(FoilProperties destination)
			{
				destination.iLevel = iLevel;
				destination.iLevelAboveSea = iLevelAboveSea;
			}

			#region ICyDialogData Members

			/// <summary>
			/// Copys the values of this ICyDialogData to another ICyDialogData.
			/// </summary>
			/// <param name="destination">The ICyDialogData to copy to.</param>
			public override void CopyValuesTo(CyDialogData destination)
			{
				if (destination == null)
					throw new BaseArgumentNullException("destination");

				// Copying onto itself is a no-op.
				if (destination == this)
					return;

				FoilProperties foilProps = destination as FoilProperties;

				if (foilProps == null)
					throw new BaseArgumentException("Parameter 'destination' is not of type 'FoilProperties'.");

				// objectName is copied here and not in CopyValuesToInternal. The copy constructor
				// relies on the base constructor for the name.
				foilProps.objectName = this.objectName;
				CopyValuesToInternal(foilProps);
			}

			#endregion ICyDialogData Members

			protected FoilProperties(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{
				// Reads entries by name, so a stream that lacks either value keeps the default of
				// 0. If reading fails, values read before the failure are kept and the rest stay
				// 0.
				try
				{
					SerializationInfoEnumerator sie = info.GetEnumerator();
					while (sie.MoveNext())
					{
						switch (sie.Name)
						{
						case "Level": iLevel = (double)info.GetValue("Level", typeof(double)); break;
						case "LevelAboveSea": iLevelAboveSea = (double)info.GetValue("LevelAboveSea", typeof(double)); break;
						default: break;
						}
					}
				}
				catch
				{
					// Default will be used.
				}
			}

			#region ICyDialogPageProvider Members

			public bool AddDialogPages(CyDialogPageArgs args)
			{
				// Returns false without adding a page when no args are given.
				if (args == null)
					return false;

				// ID dialog
				FoilPropertiesPage foilPropsPage = new FoilPropertiesPage();
				foilPropsPage.ListImage = ResourceHelper.LoadBitmap("imgFoil32");
				foilPropsPage.TreeImage = ResourceHelper.LoadBitmap("imgFoil16");
				foilPropsPage.SetDataReference(this);
				// The page goes under the parent node when one is given, otherwise at the top
				// level of the container.
				if (args.ParentPageNode != null)
					args.ParentPageNode.PageNodes.Add(foilPropsPage);
				else
					args.PageContainer.PageNodes.Add(foilPropsPage);

				return true;
			}

			#endregion ICyDialogPageProvider Members

			#region ICloneable Members

			public override object Clone()
			{
				return new FoilProperties(this);
			}

			#endregion ICloneable Members

			#region ISerializable Members

			public override void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				base.GetObjectData(info, context);
				info.AddValue("Level", iLevel);
				info.AddValue("LevelAboveSea", iLevelAboveSea);
			}

			#endregion ISerializable Members
			#endregion Overrides 
	}

	#endregion FoilProperties

	#region FoilPropertiesPage

	public class FoilPropertiesPage : CyUserDialogPage
	{
		public FoilPropertiesPage()
		{
			InitializeComponent();
		}

		#region Fields (8) 

		private IContainer components;
		private Label label1;
		private NumericEditor numLevel;
		private Label lblLevel;
		private Infragistics.Win.Misc.UltraGroupBox grpName;
		private NumericEditor numNN;
		private Label lblNN;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor edtName;
		#endregion Fields 

		#region Methods (2) 

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// Guards against re-entry, because writing control values can raise change events that
			// call back here.
			if (updatingDialogData == true)
				return UpdateDialogDataResult.None;

			FoilProperties foilProps = Data as FoilProperties;

			if (foilProps == null)
				return UpdateDialogDataResult.DataSourceNull;

			updatingDialogData = true;
			UpdateDialogDataResult result;
			// true copies the control values into the data. false fills the controls from the
			// data.
			if (updateDialogData == true)
			{
				foilProps.ObjectName = edtName.Text;
				foilProps.Level = numLevel.Value;
				foilProps.LevelAboveSea = numNN.Value;
				result = UpdateDialogDataResult.DataChanged;
			}
			else
			{
				result = UpdateDialogDataResult.DataUpdated;
				edtName.Text = foilProps.ObjectName;
				numLevel.Value = foilProps.Level;
				numNN.Value = foilProps.LevelAboveSea;
			}
			updatingDialogData = false;

			return result;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FoilPropertiesPage));
			this.label1 = new System.Windows.Forms.Label();
			this.numLevel = new Cad.CyGUI.Controls.NumericEditor();
			this.lblLevel = new System.Windows.Forms.Label();
			this.edtName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.grpName = new Infragistics.Win.Misc.UltraGroupBox();
			this.numNN = new Cad.CyGUI.Controls.NumericEditor();
			this.lblNN = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numLevel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edtName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grpName)).BeginInit();
			this.grpName.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numNN)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// numLevel
			// 
			this.numLevel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numLevel, "numLevel");
			this.numLevel.MaxValue = 10000D;
			this.numLevel.MinValue = -10000D;
			this.numLevel.Name = "numLevel";
			this.numLevel.ValueType = Cad.CyGUI.Controls.NumericValueType.Decimal;
			// 
			// lblLevel
			// 
			resources.ApplyResources(this.lblLevel, "lblLevel");
			this.lblLevel.Name = "lblLevel";
			// 
			// edtName
			// 
			resources.ApplyResources(this.edtName, "edtName");
			this.edtName.Name = "edtName";
			// 
			// grpName
			// 
			this.grpName.Controls.Add(this.numNN);
			this.grpName.Controls.Add(this.lblNN);
			this.grpName.Controls.Add(this.label1);
			this.grpName.Controls.Add(this.edtName);
			this.grpName.Controls.Add(this.numLevel);
			this.grpName.Controls.Add(this.lblLevel);
			resources.ApplyResources(this.grpName, "grpName");
			this.grpName.Name = "grpName";
			// 
			// numNN
			// 
			this.numNN.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numNN, "numNN");
			this.numNN.MaxValue = 10000D;
			this.numNN.MinValue = -100D;
			this.numNN.Name = "numNN";
			this.numNN.ValueType = Cad.CyGUI.Controls.NumericValueType.Decimal;
			// 
			// lblNN
			// 
			resources.ApplyResources(this.lblNN, "lblNN");
			this.lblNN.Name = "lblNN";
			// 
			// FoilPropertiesPage
			// 
			this.Controls.Add(this.grpName);
			this.Name = "FoilPropertiesPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.numLevel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edtName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grpName)).EndInit();
			this.grpName.ResumeLayout(false);
			this.grpName.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numNN)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion Methods 
	}

	#endregion FoilPropertiesPage

	#region FoilSelectionList

	/// <summary>
	/// A list of foils. For each foil there is a correspinding flag defining if the foil should be drawn or not (or selected or not).
	/// </summary>
	public class FoilSelectionList
	{
		#region Fields (2) 

		/// <summary>
		/// Stores the list of <see cref="BFoil"/>s.
		/// </summary>
		private readonly List<BFoil> iFoils;
		/// <summary>
		/// Stores the selection state of each <see cref="BFoil"/>.
		/// </summary>
		private readonly List<bool> iSelections;
		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Initializes a new instance of the <see cref="FoilSelectionList"/> class.
		/// </summary>
		public FoilSelectionList()
		{
			iFoils = new List<BFoil>();
			iSelections = new List<bool>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FoilSelectionList"/> class.
		/// </summary>
		/// <param name="source">The FoilSelectionList to copy from.</param>
		public FoilSelectionList(FoilSelectionList source)
		{
			// Copies the references into new lists, so the copy's selection flags can change
			// independently. The BFoil objects themselves are shared.
			iFoils = new List<BFoil>(source.iFoils.Count);
			for (int i = 0; i < source.iFoils.Count; ++i)
				iFoils.Add(source.iFoils[i]);

			iSelections = new List<bool>(source.iSelections.Count);
			for (int i = 0; i < source.iSelections.Count; ++i)
				iSelections.Add(source.iSelections[i]);
		}

		#endregion Constructors 

		#region Properties (2) 

		/// <summary>
		/// Gets the number of <see cref="BFoil"/> s in this list.
		/// </summary>
		public int Count { get { return iFoils.Count; } }

		/// <summary>
		/// Gets the number of selected (or checked) <see cref="BFoil"/> s in this list.
		/// </summary>
		public int SelectionCount
		{
			get
			{
				int count = 0;
				// Counts the flags by scanning, so the cost grows with the number of foils.
				for (int i = 0; i < iSelections.Count; ++i)
					if (((bool)iSelections[i]) == true)
						++count;
				return count;
			}
		}
		#endregion Properties 

		#region Methods (9) 

		// Public Methods (9) 

		/// <summary>
		/// Adds a foil to the selection list.
		/// </summary>
		/// <param name="foil">The foil to add.</param>
		/// <returns>The index of the foil in the internal lists.</returns>
		public int Add(BFoil foil)
		{
			iFoils.Add(foil);
			// New foils start checked. The two lists grow together, so an index is valid in both.
			iSelections.Add(true);
			return iFoils.Count - 1;
		}

		/// <summary>
		/// Determines whether a foil is in this list.
		/// </summary>
		/// <param name="foil">The foil to search for.</param>
		/// <returns>true if <paramref name="foil"/> were found, otherwise false.</returns>
		public bool Contains(BFoil foil)
		{
			return iFoils.Contains(foil);
		}

		/// <summary>
		/// Gets the foil at the specified position.
		/// </summary>
		/// <param name="index">The index of the foil to get.</param>
		/// <returns>The <see cref="BFoil"/>.</returns>
		/// <exception cref="BaseArgumentOutOfRangeException"><paramref name="index"/> is out of valid range.</exception>
		public BFoil GetFoil(int index)
		{
			// The explicit range check throws BaseArgumentOutOfRangeException rather than the
			// list's own exception.
			if (index < 0 || index >= iFoils.Count)
				throw new BaseArgumentOutOfRangeException("index");
			return iFoils[index];
		}

		/// <summary>
		/// Determines whether a foil is checked or not.
		/// </summary>
		/// <param name="index">The index of the foil to test for selection state.</param>
		/// <returns>true of the foil specified by <paramref name="index"/> is checked, otherwise false.</returns>
		/// <exception cref="BaseArgumentOutOfRangeException"><paramref name="index"/> is out of valid range.</exception>
		public bool IsSelected(int index)
		{
			if (index < 0 || index >= iSelections.Count)
				throw new BaseArgumentOutOfRangeException("index");
			return iSelections[index];
		}

		/// <summary>
		/// Determines whether a foil is checked or not.
		/// </summary>
		/// <param name="foil">The foil to test for selection state.</param>
		/// <returns>true of the selected  <see cref="BFoil"/> is checked, otherwise false.</returns>
		public bool IsSelected(BFoil foil)
		{
			// IndexOf matches the first occurrence, so a foil added twice reports only its first
			// flag. A foil that is not in the list counts as unchecked.
			int index = iFoils.IndexOf(foil);

			return index >= 0 && IsSelected(index);
		}

		/// <summary>
		/// Removes a foil from the selection list.
		/// </summary>
		/// <param name="foil">The foil to remove.</param>
		public void Remove(BFoil foil)
		{
			int index = iFoils.IndexOf(foil);
			if (index >= 0)
			{
				// Removes from both lists at the same index to keep each foil paired with its
				// flag. With duplicates, only the first occurrence is removed.
				iFoils.RemoveAt(index);
				iSelections.RemoveAt(index);
			}
		}

		/// <summary>
		/// Sets the selected or checked flag of the specified foil.
		/// </summary>
		/// <param name="index">The index of the foil to set the selection state.</param>
		/// <param name="selected">true of the foil specified by <paramref name="index"/> should be checked, otherwise false.</param>
		/// <exception cref="BaseArgumentOutOfRangeException"><paramref name="index"/> is out of valid range.</exception>
		public void SetSelected(int index, bool selected)
		{
			// -1 is reserved for "all foils". Any other negative index, or one past the end,
			// throws.
			if (index == -1)
			{
				// Select / Deselect all
				for (int i = 0; i < iSelections.Count; ++i)
					iSelections[i] = selected;
				return;
			}
			if (index < 0 || index >= iSelections.Count)
				throw new BaseArgumentOutOfRangeException("index");
			iSelections[index] = selected;
		}

		/// <summary>
		/// Sets the selected or checked flag of the specified foil.
		/// </summary>
		/// <param name="foil">The foil to set the selection state.</param>
		/// <param name="selected">true of the selected  <see cref="BFoil"/> should be checked, otherwise false.</param>
		public void SetSelected(BFoil foil, bool selected)
		{
			// A foil that is not in the list is ignored without an error.
			int index = iFoils.IndexOf(foil);
			if (index >= 0)
			{
				SetSelected(index, selected);
			}
		}

		/// <summary>
		/// Inverts the selection states of all foils.
		/// </summary>
		public void InvertSelection()
		{
			for (int i = 0; i < iSelections.Count; ++i)
				iSelections[i] = ((bool)iSelections[i]) == false;
		}

		#endregion Methods 
	}

	#endregion FoilSelectionList

	#region FoilSelectionListBox

	/// <summary>
	/// A specialized list box to display foils and allow to select them using checkboxes.
	/// </summary>
	[ToolboxItem(true)]
	public class FoilSelectionListBox : CheckedListBox
	{
		#region Fields (2) 

		private FoilSelectionList iFoils;
		private bool iFoilSelectionChanging;
		#endregion Fields 

		#region Constructors (1) 

		public FoilSelectionListBox()
		{
			// Lets one click toggle a check box, which raises ItemCheck at once.
			CheckOnClick = true;
		}

		#endregion Constructors 

		#region Events (1) 

		/// <summary>
		/// The event is fired when the selection of foils was changed.
		/// </summary>
		[Description("Occurs when the checked-state of an item changed."),
			Category("FoilSelectionListBox")]
		public event EventHandler FoilSelectionChanged;

		#endregion Events 

		#region Properties (1) 

		/// <summary>
		///  Gets or sets the list of foils and selection states.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FoilSelectionList FoilSelection
		{
			get { return iFoils; }
			set
			{
				// A null value only clears the displayed items. iFoils keeps its previous list, so
				// SelectAll, SelectNone and SelectionInvert still act on it.
				if (value == null)
				{
					Items.Clear();
					return;
				}

				iFoils = value;

				// Set around the rebuild so OnItemCheck ignores the check changes it causes.
				iFoilSelectionChanging = true;
				redrawItems();
				iFoilSelectionChanging = false;
			}
		}

		#endregion Properties 

		#region Methods (8) 

		// Public Methods (4) 

		public void SelectAll()
		{
			// An index of -1 means all foils. The bulk change fires one event after the rebuild,
			// not one per item.
			iFoils.SetSelected(-1, true);

			iFoilSelectionChanging = true;
			redrawItems();
			iFoilSelectionChanging = false;

			FireFoilSelectionChanged(EventArgs.Empty);
		}

		public void SelectNone()
		{
			iFoils.SetSelected(-1, false);

			iFoilSelectionChanging = true;
			redrawItems();
			iFoilSelectionChanging = false;

			FireFoilSelectionChanged(EventArgs.Empty);
		}

		public void SelectionInvert()
		{
			iFoils.InvertSelection();

			iFoilSelectionChanging = true;
			redrawItems();
			iFoilSelectionChanging = false;

			FireFoilSelectionChanged(EventArgs.Empty);
		}


		// Protected Methods (1) 

		/// <summary>
		/// Raises the <see cref="CheckedListBox.ItemCheck"/> event.
		/// </summary>
		/// <param name="ice">A <see cref="ItemCheckEventArgs"/> that contains the event data.</param>
		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			base.OnItemCheck(ice);

			// Do not react on item check because of 'redrawItems()'
			if (iFoilSelectionChanging == true)
				return;

			onItemCheck(ice);
		}

		// Protected Methods (1) 

		/// <summary>
		/// Raises the <see cref="FoilSelectionChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void FireFoilSelectionChanged(EventArgs e)
		{
			if (FoilSelectionChanged != null)
				FoilSelectionChanged(this, e);
		}

		// Private Methods (3) 

		/// <summary>
		/// Builds the list box items.
		/// </summary>
		private void redrawItems()
		{
			Items.Clear();
			for (int i = 0; i < iFoils.Count; ++i)
			{
				BFoil foil = iFoils.GetFoil(i);
				// A null foil gets no list box item, which shifts the indices of every later item.
				if (foil != null)
					Items.Add(foil.NameExtended, iFoils.IsSelected(i));
			}
		}

		/// <summary>
		/// Reacts on item check changes.
		/// Sets the selection flags for foils.
		/// </summary>
		/// <param name="a"></param>
		private void onItemCheck(ItemCheckEventArgs a)
		{
			// ItemCheck is raised before the check state changes, so the new state must be read
			// from NewValue rather than from the control.
			iFoils.SetSelected(a.Index, a.NewValue == CheckState.Checked);
			FireFoilSelectionChanged(a);
		}

		#endregion Methods 
	}

	#endregion FoilSelectionListBox

	#region FoilUpdateResult

	/// <summary>
	/// Describes if foil should update all view mans or only the top view.
	/// </summary>
	[Serializable()]
	public class FoilUpdateResult : ICloneable, ISerializable
	{
		/// <summary>
		/// Updates the result and updates all view mans.
		/// </summary>
		/// <param name="enableViewMans">If update result should update all view mans.</param>
		public FoilUpdateResult(bool enableViewMans)
		{
			iEnableViewMans = enableViewMans;
			iUpdateReason = BaseObjectEventDescription.ObjectChanged;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FoilUpdateResult"/> class.
		/// </summary>
		/// <param name="source">A source FoilUpdateResult.</param>
		public FoilUpdateResult(FoilUpdateResult source)
		{
			if (source == null)
				throw new BaseArgumentNullException("source");

			iEnableViewMans = source.iEnableViewMans;
			iUpdateReason = source.iUpdateReason;
		}

		#region ISerializable Members

		protected FoilUpdateResult(SerializationInfo info, StreamingContext context)
		{
			// Required. A stream without "enableAllViewMans" makes deserialization throw.
			iEnableViewMans = info.GetBoolean("enableAllViewMans");
			try
			{
				// Must be expanded as soon as base data are changed.
				if (info.MemberCount > 1)
					iUpdateReason = (BaseObjectEventDescription)info.GetInt32("updateReason");
				else
					iUpdateReason = BaseObjectEventDescription.ObjectChanged;
			}
			catch
			{
				iUpdateReason = BaseObjectEventDescription.ObjectChanged;
			}
		}

		#endregion ISerializable Members

		#region ICloneable Members

		public virtual object Clone()
		{
			return new FoilUpdateResult(this);
		}

		#endregion ICloneable Members

		#region ISerializable Members

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("enableAllViewMans", iEnableViewMans);
			// The enum is stored as its value and read back with GetInt32, so the numbering of
			// BaseObjectEventDescription must stay stable for saved data.
			info.AddValue("updateReason", iUpdateReason);
		}

		#endregion

		#region Fields (2)

		private bool iEnableViewMans;
		private BaseObjectEventDescription iUpdateReason;

		#endregion Fields


		#region Properties (2)

		/// <summary>
		/// Gets or sets if update result should update all view mans.
		/// </summary>
		public bool EnableAllViewMans
		{
			get
			{
				return iEnableViewMans;
			}
			set
			{
				iEnableViewMans = value;
			}
		}

		/// <summary>
		/// Gets or sets the update reason.
		/// </summary>
		public BaseObjectEventDescription UpdateReason
		{
			get
			{
				return iUpdateReason;
			}
			set
			{
				iUpdateReason = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the foil's InitializeUpdate opened the undo entry, so that its
		/// FinalizeUpdate closes it. It is not serialized.
		/// </summary>
		public bool OpenedUndoEntry { get; set; }

		#endregion Properties


		#region Methods (2)

		/// <summary>
		/// Copies the values of this FoilUpdateResult to another FoilUpdateResult.
		/// </summary>
		/// <param name="destination">The FoilUpdateResult to copy to.</param>
		public void CopyValuesTo(FoilUpdateResult destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");

			// Copying onto itself is a no-op.
			if (destination == this)
				return;

			destination.CopyValuesFrom(this);
		}

		/// <summary>
		/// Copies the values of another FoilUpdateResult to this.
		/// </summary>
		/// <param name="source">The FoilUpdateResult to copy from.</param>
		public virtual void CopyValuesFrom(FoilUpdateResult source)
		{
			if (source == null)
				throw new BaseArgumentNullException("source");

			if (source == this)
				return;

			iEnableViewMans = source.iEnableViewMans;
			iUpdateReason = source.iUpdateReason;
		}

		#endregion Methods

	}

	#endregion FoilUpdateResult

	#region GroupProperties

	/// <summary>
	/// This class contains the properties of <see cref="BGroup"/> objects.
	/// </summary>
	[Serializable()]
	public class GroupProperties : BaseProperties, ICyDialogPageProvider
	{
			#region Fields (1)

			/// <summary>
		/// Stores <see cref="Level"/>.
		/// </summary>
		private double iLevel;
		#endregion Fields

			#region Constructors (2)

			/// <summary>
			/// Initializes a new instance of the <see cref="GroupProperties"/> class.
			/// </summary>
			public GroupProperties()
				: base(typeof(BGroup), 0)
			{
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="GroupProperties"/> class.
			/// </summary>
			/// <param name="source">the <see cref="GroupProperties"/> to copy.</param>
			public GroupProperties(GroupProperties source)
				: base(source)
			{
				if (source == null)
					throw new BaseArgumentNullException("source", "Trying to initialize a 'GroupProperties' object using a null reference.");
				// Copy member values
				source.CopyValuesToInternal(this);
			}

			#endregion Constructors

			#region Properties (1)

			/// <summary>
			/// To use or get the level of a group.
			/// </summary>
			public double Level
			{
				get { return iLevel; }
				set { iLevel = value; }
			}

			#endregion Properties

			#region Methods (5)

			private void CopyValuesToInternal(GroupProperties destination)
			{
				destination.iLevel = iLevel;
			}

			#region ICyDialogData Members

			/// <summary>
			/// Copys the values of this ICyDialogData to another ICyDialogData.
			/// </summary>
			/// <param name="destination">The ICyDialogData to copy to.</param>
			public override void CopyValuesTo(CyDialogData destination)
			{
				if (destination == null)
					throw new BaseArgumentNullException("destination");

				if (destination == this)
					return;

				GroupProperties groupProps = destination as GroupProperties;

				if (groupProps == null)
					throw new BaseArgumentException("Parameter 'destination' is not of type 'GroupProperties'.");

				// objectName is copied here and not in CopyValuesToInternal. The copy constructor
				// relies on the base constructor for the name.
				groupProps.objectName = this.objectName;
				CopyValuesToInternal(groupProps);
			}

			#endregion ICyDialogData Members

			#region ICyDialogPageProvider Members

			public bool AddDialogPages(CyDialogPageArgs args)
			{
				if (args == null)
					return false;

				// ID dialog
				GroupPropertiesPage groupPropsPage = new GroupPropertiesPage();
				groupPropsPage.ListImage = ResourceHelper.LoadBitmap("imgGroup32");
				groupPropsPage.TreeImage = ResourceHelper.LoadBitmap("imgGroup16");
				groupPropsPage.SetDataReference(this);
				// The page goes under the parent node when one is given, otherwise at the top
				// level of the container.
				if (args.ParentPageNode != null)
					args.ParentPageNode.PageNodes.Add(groupPropsPage);
				else
					args.PageContainer.PageNodes.Add(groupPropsPage);

				return true;
			}

			#endregion ICyDialogPageProvider Members

			#region ICloneable Members

			public override object Clone()
			{
				return new GroupProperties(this);
			}

			#endregion ICloneable Members

			#region ISerializable Members

			public override void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				base.GetObjectData(info, context);
				info.AddValue("Level", iLevel);
			}

			#endregion ISerializable Members

			/// <summary>
			/// Deserialization constructor.
			/// </summary>
			/// <param name="info"></param>
			/// <param name="context"></param>
			protected GroupProperties(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{
				// Unlike FoilProperties, "Level" is required here, so a stream without it makes
				// deserialization throw.
				iLevel = (double)info.GetValue("Level", typeof(double));
			}

			/// <summary>
			/// Sets the group level so that the objects are displayed at the same position where they are at the moment.
			/// Obsolete.
			/// </summary>
			/// <param name="workingPlaneLevel">The actual level of the working plane.</param>
			public void InitializeLevel(double workingPlaneLevel)
			{
				// Does nothing unless the owner is a BGroup.
				BGroup group = this.Parent as BGroup;

				if (group == null)
					return;

				// Stores the level relative to the working plane, so that MoveObjectsToLevel later
				// finds a distance of zero and leaves the objects where they are.
				iLevel = computeAverageGroupObjectLevel(group.BaseObjectList) - workingPlaneLevel;
			}

			/// <summary>
			/// Moves the group objects to the group level.
			/// </summary>
			public void MoveObjectsToLevel()
			{
				BGroup group = this.Parent as BGroup;

				if (group == null)
					return;

				// Example: with iLevel 3, a lowest object z of 12 and a working plane at z 10,
				// avgObjLevel is 2 and distance is 1, so every object moves up by 1. iLevel is
				// therefore relative to the foil's working plane, not absolute.
				double avgObjLevel = computeAverageGroupObjectLevel(group.BaseObjectList) - group.Foil.WorkingPlane.PlanePoint.z;
				double distance = iLevel - avgObjLevel;

				// Skips tiny moves so that rounding noise does not mark every object as changed.
				if (Util.NearZero(distance))
					return; // Move objects only if their is a distance.

				// Move all group objects by distance.
				Vector3 move = new Vector3(0, 0, distance);

				foreach (IBaseObject obj in group.BaseObjectList)
				{
					BaseObject baseObj = (BaseObject)obj;
					// Moves each object by the same z offset, so the objects keep their heights
					// relative to each other.
					baseObj.Move(move, false);
				}
			}

			/// <summary>
			/// Computes the average group object level.
			/// </summary>
			/// <param name="objectList">The <see cref="BaseObjectCollList"/> of objects to compute the average level from.</param>
			/// <returns>The average level.</returns>
			private static double computeAverageGroupObjectLevel(BaseObjectCollList objectList)
			{
				if (objectList == null || objectList.Count == 0)
					return 0;

				ViewMan2D viewMan = null;

				// Only the first object's document is used to find the view managers, so all
				// objects are assumed to belong to that document.
				if (objectList[0].Document == null)
					return 0;

				// Picks a 2D view manager for projecting non-constructional objects. A top view
				// wins and stops the search. Otherwise the last 2D view manager found is used, and
				// null if there is none.
				foreach (ViewMan viewManAct in objectList[0].Document.ViewManContainer)
				{
					if (viewManAct is ViewMan2D)
					{
						viewMan = viewManAct as ViewMan2D;
						if (viewManAct is ViewManTopView)
							break; // Top view should have highest priority
					}
				}

				BoundingBox bounds = new BoundingBox();

				foreach (IBaseObject iobj in objectList)
				{
					BaseObject obj = (BaseObject)iobj;
					// Constructional elements take their bounds from the scene node in world
					// coordinates. All other objects are projected through the chosen 2D view, and
					// are skipped when no such view exists.
					BConstructionalElement co = obj as BConstructionalElement;
					if (co != null)
					{
						ISceneNode visObj = co.GetVisualizationObject();

						if (visObj != null)
						{
							IBounds visObjBounds = visObj.WorldBounds;

							bounds.AddBounds(visObjBounds);
						}
					}
					else if (viewMan != null)
					{
						Poly2 poly2 = obj.GetPoly2D(viewMan);
						IBounds polyBounds = new BoundingBox();

						foreach (Vector2 xyv in poly2.Points)
						{
							Vector3 xyz = viewMan.ViewManCtoWC(xyv);
							polyBounds.AddPoint(xyz.x, xyz.y, xyz.z);
						}

						bounds.AddBounds(polyBounds);
					}
				}
				// Returns the lowest z of the combined bounds, not a mean. Objects that add no
				// bounds are ignored. When none add any, the result is whatever an empty
				// BoundingBox reports.
				return bounds.BoxMin.z;
			}
		#endregion Methods
	}

	#endregion GroupProperties

	#region GroupPropertiesPage

	public class GroupPropertiesPage : CyUserDialogPage
	{
		public GroupPropertiesPage()
		{
			InitializeComponent();
		}

		#region Fields (5) 

		private IContainer components;
		private Label label1;
		private NumericEditor numLevel;
		private Label lblLevel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor edtName;
		#endregion Fields 

		#region Methods (2) 

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// Guards against re-entry, because writing control values can raise change events that
			// call back here.
			if (updatingDialogData == true)
				return UpdateDialogDataResult.None;

			GroupProperties groupProps = Data as GroupProperties;

			if (groupProps == null)
				return UpdateDialogDataResult.DataSourceNull;

			updatingDialogData = true;
			UpdateDialogDataResult result;
			// true copies the control values into the data. false fills the controls from the
			// data.
			if (updateDialogData == true)
			{
				groupProps.ObjectName = edtName.Text;
				groupProps.Level = numLevel.Value;
				result = UpdateDialogDataResult.DataChanged;
			}
			else
			{
				result = UpdateDialogDataResult.DataUpdated;
				edtName.Text = groupProps.ObjectName;
				numLevel.Value = groupProps.Level;
			}
			updatingDialogData = false;

			return result;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(GroupPropertiesPage));
			this.label1 = new System.Windows.Forms.Label();
			this.numLevel = new Cad.CyGUI.Controls.NumericEditor();
			this.lblLevel = new System.Windows.Forms.Label();
			this.edtName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			((System.ComponentModel.ISupportInitialize)(this.numLevel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edtName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// numLevel
			// 
			this.numLevel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numLevel, "numLevel");
			this.numLevel.MaxValue = 10000D;
			this.numLevel.MinValue = -10000D;
			this.numLevel.Name = "numLevel";
			this.numLevel.Value = 1D;
			this.numLevel.ValueType = Cad.CyGUI.Controls.NumericValueType.Decimal;
			// 
			// lblLevel
			// 
			resources.ApplyResources(this.lblLevel, "lblLevel");
			this.lblLevel.Name = "lblLevel";
			// 
			// edtName
			// 
			resources.ApplyResources(this.edtName, "edtName");
			this.edtName.Name = "edtName";
			// 
			// GroupPropertiesPage
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.numLevel);
			this.Controls.Add(this.lblLevel);
			this.Controls.Add(this.edtName);
			this.Name = "GroupPropertiesPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.numLevel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edtName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion Methods 
	}

	#endregion GroupPropertiesPage
}
