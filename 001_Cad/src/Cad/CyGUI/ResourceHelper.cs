using System.Drawing;
using System.Resources;

namespace Cad.CyGUI
{
	/// <summary>
	/// The strings and images of Cad.CyGUI.
	/// </summary>
	public static class ResourceHelper
	{
		private static readonly ResourceManager strings = new ResourceManager("Cad.CyGUI.Strings", typeof(ResourceHelper).Assembly);

		/// <summary>The string of the given name, or the name when there is none.</summary>
		public static string GetString(string name)
		{
			return strings.GetString(name) ?? name;
		}

		/// <summary>A blank placeholder for the image of the given name, sized 32 or 16 by its name's end.</summary>
		public static Bitmap LoadBitmap(string name)
		{
			int size = name.EndsWith("32") ? 32 : 16;
			return new Bitmap(size, size);
		}
	}
}
