using System;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using Cad.CyUtil;

namespace Cad.CyCore.Editing.Wizards
{
	/// <summary>
	/// Defines the wizard data for choosing the types to take in account for dialog.
	/// </summary>
	public class ChooseTypeData : CyDialogData, ICyWizardPageProvider
	{
		#region Data fields

		private readonly TypeList types;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ChooseTypeData"/> class.
		/// </summary>
		public ChooseTypeData()
		{
			this.types = new TypeList();
			// IsUnique keeps each type in the list only once.
			this.types.IsUnique = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ChooseTypeData"/> class.
		/// </summary>
		/// <param name="source">Source data.</param>
		public ChooseTypeData(ChooseTypeData source)
			: base(source)
		{
			this.types = source.types.Clone() as TypeList;
		}

		#region Public properties

		/// <summary>
		/// Provides access to selected object types.
		/// </summary>
        public TypeList ObjectTypes
		{
			get { return this.types; }
		}

		#endregion

		/// <summary>
		/// Resets the values to defaults.
		/// </summary>
		public void SetDefaults()
		{
			// Replaces the current types with those filled from the application categories.
			this.types.Clear();
			Application.Categories.FillTypeList(this.types);
		}

		/// <summary>
		/// Copies the values to the specified destination object.
		/// </summary>
		/// <param name="destination">The destination object of type <see cref="T:CyDialogData"/>.</param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");
			else if (destination == this)
				return;

			ChooseTypeData implDestination = destination as ChooseTypeData;
			if (implDestination == null)
				throw new BaseArgumentException("Parameter has not type 'ChooseTypeData'.", "destination");

			// The destination's own list is refilled rather than replaced, because the field is
			// readonly.
			implDestination.types.Clear();
			implDestination.types.AddRange(this.types);
		}

		#region ICyWizardPageProvider Members

		/// <summary>
		/// Adds all needed wizard pages to a specified wizard dialog.
		/// </summary>
		/// <param name="args">Event argument that contain the wizard dialog.</param>
		/// <returns>Indicates success.</returns>
		public Boolean AddWizardPages(CyWizardPageArgs args)
		{
			// With null args, no page is added and the method returns false.
			if (args == null)
				return false;
			ChooseTypePage page = new ChooseTypePage();
			page.SetDataReference(this);
			args.WizardDialog.AddWizardPage(page);
			return true;
		}

		#endregion

		/// <summary>
		/// Create a copy of this instance.
		/// </summary>
		/// <returns>The copy.</returns>
		public override object Clone()
		{
			return new ChooseTypeData(this);
		}
	}
}
