using System;
using System.Text;
using System.Security.Permissions;
using System.Drawing;
using Cad.CyCore.PlugIn;
using Cad.CyUtil;
using Cad.CyCore.Resources;
using Cad.DalraVel;

namespace Cad.CyCore.Licensing
{
	/// <summary>
	/// Provides a representation of item in <see cref="LicenseComponentListBox"/>.
	/// </summary>
	public class LicenseComponentListBoxItem : IDisposable
	{
		#region Data fields

		/// <summary>
		/// Read once per type. This prefix is put in front of every version shown.
		/// </summary>
		private static readonly String PartVersion = ResourceHelper.GetString("strVersion") + " ";

		private String itemName = String.Empty;
		private String itemDescription = String.Empty;
		private String itemVersion = String.Empty;

		private Image itemImage;
		private Boolean itemChecked;

		private readonly ILicenseComponent lc;

		private Boolean disposed = false;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseComponentListBoxItem"/> class.
		/// </summary>
		/// <param name="data">The plug-in to pack.</param>
		public LicenseComponentListBoxItem(PlugInData data)
		{
			if (data == null)
				throw new BaseArgumentNullException("data");

			// The item owns this image. It is disposed by Dispose or when the image is replaced.
			this.itemImage = ResourceHelper.LoadBitmap("imgPlugIn32");
			// Only data is checked for null. data.PlugIn is dereferenced directly.
			this.itemName = data.PlugIn.Name;
			this.itemDescription = data.PlugIn.Description;
			this.itemVersion = data.PlugIn.Version;

			// This is null when the plug-in does not implement ILicenseComponent, and the list box
			// then draws no licence text.
			this.lc = data.PlugIn as ILicenseComponent;
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="LicenseComponentListBoxItem"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources;
		/// <c>false</c> to release only unmanaged resources</param>
		private void Dispose(Boolean disposing)
		{
			// Repeated calls do nothing. Only the public Dispose calls this, always with true.
			if (!disposed)
			{
				if (disposing)
				{
					if (itemImage != null)
						itemImage.Dispose();
				}

				disposed = true;
			}
		}

		/// <summary>
		/// Releases all resources used by the <see cref="LicenseComponentListBoxItem"/>.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// The shown image of the <see cref="LicenseComponentListBoxItem"/>.
		/// </summary>
		public Image ItemImage
		{
			get { return itemImage; }
			set
			{
				// The previous image is disposed, so a caller must not keep using it after
				// assigning a new one.
				if (itemImage != null)
					itemImage.Dispose();
				itemImage = value;
			}
		}

		/// <summary>
		/// The shown name of the <see cref="LicenseComponentListBoxItem"/>.
		/// </summary>
		public String ItemName
		{
			get { return itemName; }
			set { itemName = value; }
		}

		/// <summary>
		/// The shown description of the <see cref="LicenseComponentListBoxItem"/>.
		/// </summary>
		public String ItemDescription
		{
			get { return itemDescription; }
			set { itemDescription = value; }
		}

		/// <summary>
		/// The shown version of the <see cref="LicenseComponentListBoxItem"/>.
		/// </summary>
		public String ItemVersion
		{
			// The setter stores the plain value, and the getter adds the prefix. If strVersion
			// were "Version", storing "2.1" would read "Version 2.1".
			get { return LicenseComponentListBoxItem.PartVersion + itemVersion; }
			set { itemVersion = value; }
		}

		/// <summary>
		/// Indicates whether the item is checked.
		/// </summary>
		public Boolean ItemChecked
		{
			get { return itemChecked; }
			set { itemChecked = value; }
		}

		/// <summary>
		/// Returns the license component associated with current item.
		/// </summary>
		public ILicenseComponent LicenseComponent
		{
			get { return lc; }
		}

		#endregion

	}
}
