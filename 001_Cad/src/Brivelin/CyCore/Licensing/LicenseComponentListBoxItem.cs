using System;
using System.Drawing;
using Brivelin.CyCore.PlugIn;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Licensing
{
	/// <summary>
	/// Represents a license component list item. Visualization is done by the <see cref="LicenseComponentListBox"/>.
	/// </summary>
	/// <seealso cref="Brivelin.CyCore.Licensing.LicenseComponentListBox">LicenseComponentListBox</seealso>
	public class LicenseComponentListBoxItem : IDisposable
	{
		#region members

		/// <summary>
		/// The localized version prefix is read once per process and put in front of every version
		/// string.
		/// </summary>
		private static readonly string strVersion = ResourceHelper.GetString("strVersion") + " ";
		private Image _itemImage = null;
		private string _itemName = string.Empty;
		private string _itemDescription = string.Empty;
		private string _itemVersion = string.Empty;
		private bool _ItemChecked = false;
		private readonly ILicenseComponent _licenseComponent = null;
		private bool _bDisposed = false;

		#endregion members

		#region construction

		/// <summary>
		/// Creates a instance of LicenseComponentListBoxItem class. 
		/// If the plugin data implements <see cref="ILicenseComponent"/> a license information control will be displayed.
		/// </summary>
		/// <param name="data"> <see cref="PlugInData"/> used to fill the list item.</param>
		public LicenseComponentListBoxItem(PlugInData data)
		{
			if (data == null)
			{
				throw new BaseArgumentNullException("data");
			}
			// Every item gets the same plug-in icon and owns the bitmap it loads.
			_itemImage = ResourceHelper.LoadBitmap("imgPlugIn32");
			_itemName = data.PlugIn.Name;
			_itemDescription = data.PlugIn.Description;
			_itemVersion = data.PlugIn.Version;
			// Seting up licensing props
			_licenseComponent = data.PlugIn as ILicenseComponent;
		}
		public void Dispose()
		{
			Dispose(true);
		}
		/// <summary>
		/// Only the item image is released; setting the flag afterwards makes repeated calls do
		/// nothing.
		/// </summary>
		private void Dispose(bool pDisposing)
		{
			if (!_bDisposed)
			{
				if (pDisposing)
				{
					// If managed objects need to be disposed, do them here
					if (_itemImage != null)
					{
						_itemImage.Dispose();
					}
				}
			}
			_bDisposed = true;
		}

		#endregion construction

		#region properties

		/// <summary>
		/// Gets or sets the list item image.
		/// </summary>
		public Image ItemImage
		{
			get { return _itemImage; }
			// Assigning a new image disposes the old one, so a caller must not reuse an image
			// after replacing it.
			set
			{
				if (_itemImage != null)
				{
					_itemImage.Dispose();
				}
				_itemImage = value;
			}
		}
		/// <summary>
		/// Gets or sets the list item name.
		/// </summary>
		public string ItemName
		{
			get { return _itemName; }
			set { _itemName = value; }
		}
		/// <summary>
		/// Gets or sets the list item description.
		/// </summary>
		public string ItemDescription
		{
			get { return _itemDescription; }
			set { _itemDescription = value; }
		}
		/// <summary>
		/// Gets or sets the list item version.
		/// </summary>
		public string ItemVersion
		{
			// Reads always return the localized prefix, so a value read back and stored again
			// would carry the prefix twice.
			get { return strVersion + _itemVersion; }
			set { _itemVersion = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether the list item is checked.
		/// </summary>
		public bool ItemChecked
		{
			get { return _ItemChecked; }
			set { _ItemChecked = value; }
		}
		/// <summary>
		/// Gets the <see cref="ILicenseComponent"/> the list item represents.
		/// </summary>
		public ILicenseComponent LicenseComponent
		{
			get { return _licenseComponent; }
		}

		#endregion properties
	}
}
