using System;
using System.Collections.Generic;
using System.Text;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using System.Reflection;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Editing.AssignProperties
{
	/// <summary>
	/// This class holds the extra data which is required for "Assign properties" wizard dialog.
	/// </summary>
	public class ChooseSourcePropsData : CyDialogData, ICyWizardPageProvider
	{
		/// <summary>
		/// Stays null when the constructor gets no source, and
		/// ChooseTargetData.CollectTargetObjects then returns false.
		/// </summary>
		private IBaseObject sourceObject = null;
		private CyDialogFellowObjectList fellowObjects = null;
		private AssignablePropertyInfo propertyInfo;


		#region Constructor

		/// <summary>
		/// Constructs an instance of ChooseSourcePropsData.
		/// </summary>
		/// <param name="sourceObject"><see cref="IBaseObject">Base object</see> which serves as source of property values.</param>
		/// <param name="fellowObjects"><see cref="CyDialogFellowObjectList">List of fellow objects</see>.</param>
		public ChooseSourcePropsData(IBaseObject sourceObject, CyDialogFellowObjectList fellowObjects)
		{
			// Create root entry for all assignable properties.
			propertyInfo = new AssignablePropertyInfo(null, null, ResourceHelper.GetString("strAllProps"), AssignablePropertyType.Default);

			// Collect assignable properties from source object and insert into list.
			if (sourceObject != null)
			{
				this.sourceObject = sourceObject;
				CollectAssignableProperties(sourceObject.GetType(), propertyInfo);
			}

			// Collect assignable properties from fellows and insert into list.
			if (fellowObjects != null)
			{
				this.fellowObjects = fellowObjects;
				// Each fellow that is a BaseObject gets its own branch under the root, tagged with
				// its list index i. Other fellows are skipped, so the indices in the tree can have
				// gaps.
				for (int i = 0; i < fellowObjects.Count; i++)
				{
					BaseObject baseObject = fellowObjects[i] as BaseObject;
					if (baseObject != null)
					{
						AssignablePropertyInfo fellowPropertyInfo = new AssignablePropertyInfo(propertyInfo, fellowObjects[i], i, AssignablePropertyType.Default);
						propertyInfo.Children.Add(fellowPropertyInfo);
						CollectAssignableProperties(baseObject.GetType(), fellowPropertyInfo);
					}
				}
			}
		}

		/// <summary>
		/// Clone constructor.
		/// </summary>
		/// <param name="source"></param>
		public ChooseSourcePropsData(ChooseSourcePropsData source)
			: base(source)
		{
			sourceObject = source.sourceObject;
			// The clone gets a new AssignablePropertyInfo built from the source root rather than a
			// shared reference to the same tree.
			propertyInfo = new AssignablePropertyInfo(source.propertyInfo);
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets the source <see cref="IBaseObject">object</see> for property assignment to targets.
		/// </summary>
		public IBaseObject SourceObject
		{
			get { return sourceObject; }
		}

		/// <summary>
		/// Gets the root entry of the assignable properties.
		/// </summary>
		public AssignablePropertyInfo PropertyInfo
		{
			get { return propertyInfo; }
		}

		#endregion
		#region CyDialogData Members

		/// <summary>
		/// Copies the value of this instance to specified destination.
		/// </summary>
		/// <param name="destination">
		/// An <b>CyDialogData</b> object (or derived from it...) that should receive the values.
		/// Destination must not be null.
		/// </param>
		/// <exception cref="BaseArgumentNullException">BaseArgumentNullException is thrown
		/// when specified destination is <b>null</b>.</exception>
		/// <exception cref="BaseArgumentException">BaseArgumentException is thrown when parameter 'destination'
		/// has not type <b>ChooseSourcePropsData</b>.
		/// (This may be caused by constructing incorrectly copy constructors.)</exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");
			// This has nothing to do if the references are the same.
			else if (destination == this)
				return;

			ChooseSourcePropsData target = destination as ChooseSourcePropsData;
			if (!(destination is ChooseSourcePropsData)) // "is" operator accepts null in opposite to operator "as"
				throw new BaseArgumentException("Parameter has not type 'ChooseSourcePropsData'.", "destination");

			// The property tree is rebuilt from this root, not shared by reference.
			target.sourceObject = sourceObject;
			target.propertyInfo = new AssignablePropertyInfo(propertyInfo);
		}

		#endregion
		#region ICyWizardPageProvider Members

		/// <summary>
		/// Adds the <see cref="ChooseSourcePropsPage">ChooseSourcePropsPage</see>
		/// to the wizard dialog defined in <see cref="CyWizardPageArgs"/>.
		/// </summary>
		/// <param name="args">Arguments for IWizardPage.AddWizardPages.</param>
		/// <returns>True if successful, else false.</returns>
		public bool AddWizardPages(CyWizardPageArgs args)
		{
			if (args == null)
				return false;

			// args.WizardDialog is used without a check, so it must be set whenever args is not
			// null.
			ChooseSourcePropsPage page = new ChooseSourcePropsPage();
			page.SetDataReference(this);
			args.WizardDialog.AddWizardPage(page);

			return true;
		}

		#endregion
		#region ICloneable Members

		public override object Clone()
		{
			return new ChooseSourcePropsData(this);
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Collects recursively the assignable properties of the object type.
		/// </summary>
		private static void CollectAssignableProperties(Type objectType, AssignablePropertyInfo assignablePropertyInfo)
		{
			// Get all properties of the type.
			PropertyInfo[] properties = objectType.GetProperties();
			// GetProperties() with no binding flags returns only public properties.
			// GetCustomAttributes(true) also finds attributes declared on inherited base
			// properties.
			foreach (PropertyInfo property in properties)
			{
				// Get all custom attributes of the member.
				object[] attributes = property.GetCustomAttributes(true);
				foreach (object o in attributes)
				{
					AssignablePropertyAttribute attribute = o as AssignablePropertyAttribute;
					if (attribute != null)
					{
						// Each AssignablePropertyAttribute on a property yields one node, so a
						// property that carries the attribute twice appears twice.
						AssignablePropertyInfo info = new AssignablePropertyInfo(assignablePropertyInfo, property, attribute.Description, attribute.PropertyType);
						if (attribute.OptionsControlType != null)
						{
							try
							{
								// A type that is not a UserControl yields null through "as"
								// without any log entry. A constructor that throws is logged and
								// swallowed, so one bad attribute does not stop building the tree.
								info.OptionsControl = Activator.CreateInstance(attribute.OptionsControlType) as System.Windows.Forms.UserControl;
							}
							catch (Exception e)
							{
								Logging.Log(null, "CollectAssignableProperties", e.Message, Cad.CyUtil.LoggingType.Error);
								info.OptionsControl = null;
							}
						}
						assignablePropertyInfo.Children.Add(info);
						// Only Default properties are descended into, using the declared property
						// type rather than a runtime value. Every other kind is a leaf.
						if (attribute.PropertyType == AssignablePropertyType.Default)
							CollectAssignableProperties(property.PropertyType, info);
					}
				}
			}
		}

		#endregion

	}
}
