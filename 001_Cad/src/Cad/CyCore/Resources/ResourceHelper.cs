using System;
using System.Drawing;
using System.Resources;

namespace Cad.CyCore.Resources
{
	/// <summary>
	///	A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	public sealed class ResourceHelper
	{
		//--- Private Fields ---

		private static readonly ResourceManager stringManager;
		private static readonly ResourceManager imageManager;
		private static readonly ResourceManager guidManager;

		//--- Constructor ---

		/// <summary>
		/// Static initializer.
		/// </summary>
		static ResourceHelper()
		{
			// Resource base names must match the embedded resource names in this assembly.
			stringManager = new ResourceManager("Cad.CyCore.Resources.Strings", typeof(ResourceHelper).Assembly);
			imageManager = new ResourceManager("Cad.CyCore.Resources.Images", typeof(ResourceHelper).Assembly);
			guidManager = new ResourceManager("Cad.CyCore.Resources.Guids", typeof(ResourceHelper).Assembly);
		}

		/// <summary>
		/// Returns an instance of a bitmap stored in the resource assembly, given its name.
		/// </summary>
		/// <param name="name">Name of the resource to be loaded.</param>
		/// <returns>The specified <see cref="Bitmap"/>.</returns>
		public static Bitmap LoadBitmap(string name)
		{
			// Copies the resource image, so the caller owns and may dispose the returned bitmap.
			return new Bitmap((Image)imageManager.GetObject(name));
		}

		/// <summary>
		/// Returns the value of the string resource localized for the current UI culture. 
		/// If the current UI culture is the invariant culture, this method returns the default resource.
		/// </summary>
		/// <param name="name">The name of the resource to retrieve.</param>
		/// <returns>Value of the resource localized for the current UI culture.</returns>
		public static string GetString(string name)
		{
			return stringManager.GetString(name);
		}

		/// <summary>
		/// Returns a GUID given its name in the guids resources file.
		/// </summary>
		/// <param name="guidName">The name of the resource to retrieve.</param>
		/// <returns>A new <see cref="Guid"/> object.</returns>
		public static Guid GetGuid(string guidName)
		{
			// Throws if the stored string is missing or not a valid GUID format.
			return new Guid(guidManager.GetString(guidName));
		}
	}
}
