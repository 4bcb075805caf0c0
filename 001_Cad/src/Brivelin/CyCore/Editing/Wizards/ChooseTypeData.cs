using Brivelin.CyCore.Collections;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Editing.Wizards
{
	/// <summary>
	/// Wizard dialog data for choosing the object types.
	/// </summary>
	public class ChooseTypeData : CyDialogData, ICyWizardPageProvider
	{
		#region Construction / Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="ChooseTypeData "/> class.
		/// </summary>
		public ChooseTypeData()
		{
			// Uniqueness is set on the list before any type is added.
			type = new TypeList();
			type.IsUnique = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChooseTypeData "/> class.
		/// </summary>
		/// <param name="source">The source <see cref="ChooseTypeData "/> to copy from.</param>
		public ChooseTypeData(ChooseTypeData source) : base(source)
		{
			type = (TypeList)source.type.Clone();
		}
		#endregion Construction / Destruction

		#region Public Properties
		
		/// <summary>
		/// Gets the <see cref="TypeList"/> to check for.
		/// </summary>
		public TypeList ObjectTypes
		{
			get { return type; }
		}
		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Sets default values.
		/// </summary>
		public void SetDefaults()
		{
			// This replaces the list contents instead of appending, leaving exactly the types that
			// the application categories supply.
			type.Clear();
			Application.Categories.FillTypeList(type);
		}

		#endregion Public Methods

		#region ICopyable Members

		/// <summary>
		/// Copies the values of this instance to another ChooseTypeData.
		/// </summary>
		/// <param name="destination">The ChooseTypeData to copy the values to.</param>
		/// <exception cref="BaseArgumentNullException">Thrown if the <paramref name="destination"/> is a null reference.</exception>
		/// <exception cref="BaseArgumentException">Thrown if the <paramref name="destination"/> is not of type ChooseTypeData.</exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");

			if (destination == this)
				return;

			ChooseTypeData cbDest = destination as ChooseTypeData;
			if (!(destination is ChooseTypeData))
				throw new BaseArgumentException("Parameter has not type 'ChooseTypeData'.", "destination");

			// The field is readonly, so the destination keeps its own list instance and only its
			// contents are replaced.
			cbDest.type.Clear();
			cbDest.type.AddRange(type);
		}
		#endregion ICopyable Members

		#region IWizardPageProvider Members

        /// <inheritdoc cref="ICyWizardPageProvider.AddWizardPages"/>
        public bool AddWizardPages(CyWizardPageArgs args)
        {
            // A null args adds no page and reports false.
            if (args == null)
                return false;

            ChooseTypePage page = new ChooseTypePage();
            page.SetDataReference(this);
            args.WizardDialog.AddWizardPage(page);
            return true;
        }
        #endregion IWizardPageProvider Members

		#region ICloneable
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new ChooseTypeData(this);
		}
		#endregion ICloneable

		#region Fields

		private readonly TypeList type;
		#endregion Fields
	}
}
