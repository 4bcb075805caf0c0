using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Attributes;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyCore;

using Infragistics.Win;

namespace Cad.CyCore.Text
{
	#region ChildTextProperties class

	/// <summary>
	/// Specifies the properties of a Text belonging to an object.
	/// </summary>
	[Serializable()]
	public class ChildTextProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region Vars

		/// <summary>
		/// the placement
		/// </summary>
		private bool	autoPlace;
		private bool	autoText;

		#endregion

		#region ChildTextProperties constructors

		/// <summary>
		/// Initializes a new <see cref="ChildTextProperties"/> object for the specified object type.
		/// </summary>
		public ChildTextProperties(Type baseObjectType, int subType) : base(baseObjectType, subType)
		{
			// initialize properties
			this.autoPlace		= true;
			this.autoText		= true;
		}

		/// <summary>
		/// Copies the values of the specified <see cref="ChildTextProperties"/> object to a new
		/// <see cref="ChildTextProperties"/> object.
		/// </summary>
		/// <param name="source">The <see cref="ChildTextProperties"/> object to clone from.</param>
		public ChildTextProperties(ChildTextProperties source) : base(source)
		{
			// throw an exception if source is null
			if (source == null)
			{
				throw new BaseArgumentNullException("source", "Trying to initialize a 'ChildTextProperties' object using a null reference.");
			}
			// CloneFields copies only the two flags. Base fields are copied by the base copy
			// constructor.
			source.CloneFields(this);
		}

		protected ChildTextProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.autoPlace		= (bool)info.GetValue("AutoPlace", typeof(bool));
			this.autoText		= (bool)info.GetValue("AutoText", typeof(bool));
		}

		#endregion

		#region ChildTextProperties properties

		/// <summary>
		/// Gets or sets whether to automatically set the position of a ChildText.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strAutoPosition", AssignablePropertyType.EditData)]
		public bool AutoPlace
		{
			get
			{
				return this.autoPlace;
			}
			set
			{
				// The changed events fire only on a real change, so setting the same value from
				// the dialog raises nothing.
				if (this.autoPlace != value)
				{
					this.autoPlace = value;
					OnAutoPlaceChanged();
				}
			}
		}

		public bool AutoText
		{
			get
			{
				return this.autoText;
			}
			set
			{
				if (this.autoText != value)
				{
					this.autoText = value;
					OnAutoTextChanged();
				}
			}
		}

		#endregion

		#region ChildTextProperties events

		public event EventHandler AutoPlaceChanged;

		public event EventHandler AutoTextChanged;

		#endregion

		#region ChildTextProperties methods

		#region CopyValuesTo method

		/// <summary>
		/// Copy properties from this object to another <see cref="CyDialogData"/> object after
		/// checking its type.
		/// </summary>
		/// <param name="destination">Target <see cref="CyDialogData"/> object to copy properties to.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the specified <see cref="CyDialogData"/> object is a null reference.
		/// </exception>
		/// <exception cref="BaseArgumentException">
		/// Thrown if the specified <see cref="CyDialogData"/> object is not of the excepted type.
		/// </exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			// check destination argument for correct type
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}
			else if (destination == this)
			{
				return;
			}
			// A destination of a different type is rejected rather than partly copied.
			ChildTextProperties	dataDerived	= destination as ChildTextProperties;
			if (dataDerived == null)
			{
				throw new BaseArgumentException("Parameter 'destination' is not of type 'ChildTextProperties'!");
			}

			// copy class members to target object
			this.CloneFields(dataDerived);
		}
		#endregion

		#region AddDialogPages method

		/// <summary>
		/// Add a page to display the object in a dialog.
		/// </summary>
		/// <param name="args"><see cref="CyDialogPageArgs"/> class providing information about
		/// the pages being added to the current dialog.</param>
		/// <returns>
		/// True, if pages could be added to the dialog; false, otherwise.
		/// </returns>
		/// <see cref="CyDialogPageArgs"/>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			// return false, if null was specified as dialog
			if (args == null)
			{
				return false;
			}

			// create new CyDialogPage using ChildTextPropertiesPage
			ChildTextPropertiesPage	childTextPropertiesPage	= new ChildTextPropertiesPage();
			childTextPropertiesPage.ListImage				= (Image)ResourceHelper.LoadBitmap("imgChildText32");
			childTextPropertiesPage.TreeImage				= (Image)ResourceHelper.LoadBitmap("imgChildText16");
			childTextPropertiesPage.SetDataReference(this);

			// add the newly created CyDialogPage to the given parent node
			// or if no parent node is given to the respective dialog itself
			if (args.ParentPageNode != null)
			{
				// add to parent node
				args.ParentPageNode.PageNodes.Add(childTextPropertiesPage);
			}
			else
			{
				// add to respective dialog
				args.PageContainer.PageNodes.Add(childTextPropertiesPage);
			}

			// return true to print that the page was successfully added
			return true;
		}
		#endregion

		#region Defaults interface methods
		/// <summary>
		/// Reads data from a PropertiesProvider class to assign values to the default properties
		/// of the current document and drawing area.
		/// </summary>
		/// <param name="eventArgs"><see cref="PropertiesProvider"/> object that is filled with
		/// default properties.</param>
		/// <returns>
		/// True, if default values could be successfully applied to this object; false, otherwise.
		/// </returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// get the config category, returning false if it doesn't exist
			CyConfigCategory	configCategory	= eventArgs.ConfigCategory;
			if (configCategory == null) return false;

			// apply defaults
			CyConfigOption	configOption	= configCategory.Options["AutoPlace"];
			if (configOption != null && configOption.Value != null)
			{
				this.autoPlace						= (bool)configOption.Value;
			}

			configOption	= configCategory.Options["AutoText"];
			if (configOption != null && configOption.Value != null)
			{
				this.autoText						= (bool)configOption.Value;
			}

			// return true to ensure that defaults have been read
			return true;
		}

		/// <summary>
		/// Writes the current default properties into a <see cref="PropertiesProvider"/> class.
		/// </summary>
		/// <param name="eventArgs"><see cref="PropertiesProvider"/> class taking information 
		/// about the current defaults.</param>
		/// <returns>
		/// True, if defaults could be successfully written; false, otherwise.
		/// </returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// get the config category, returning false if it doesn't exist
			CyConfigCategory	configCategory	= eventArgs.ConfigCategory;
			if (configCategory == null) return false;

			// store editing object as defaults
			CyConfigOption	configOption	= configCategory.Options["AutoPlace", true];
			if (configOption != null)
			{
				configOption.Value	= this.autoPlace;
			}
			configOption	= configCategory.Options["AutoText", true];
			if (configOption != null)
			{
				configOption.Value	= this.autoText;
			}

			// save changes to CyConfig class and return the result
			return configCategory.Configuration.PersistChanges();
		}
		#endregion
		#endregion

		#region ChildTextProperties ICloneable implementation

		public override object Clone()
		{
			return new ChildTextProperties(this);
		}

		#endregion

		#region ChildTextProperties IPersistable implementation

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("AutoPlace", this.autoPlace);
			info.AddValue("AutoText", this.autoText);
		}
		#endregion ChildTextProperties IPersistable implementation


		private void CloneFields(ChildTextProperties destination)
		{
			destination.autoPlace		= autoPlace;
			destination.autoText		= autoText;
		}

		/// <summary>
		/// Raises the <see cref="AutoPlaceChanged" /> event.
		/// </summary>
		private void OnAutoPlaceChanged()
		{
			// raise AutoPlaceChanged event
			EventHandler	eventHandler	= this.AutoPlaceChanged;
			if (eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises the <see cref="AutoTextChanged" /> event.</summary>
		private void OnAutoTextChanged()
		{
			// raise AutoTextChanged event
			EventHandler	eventHandler	= this.AutoTextChanged;
			if (eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

	}
	#endregion
}
