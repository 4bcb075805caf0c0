using Microsoft.Win32;

namespace Cad.CyUtil.Win32.Unmanaged
{
	/// <summary>Values of the application's key in the current user's registry.</summary>
	public static class RegistryAccess
	{
		/// <summary>The application's key below HKEY_CURRENT_USER.</summary>
		public const string ApplicationKey = @"Software\Cad";

		/// <summary>Stores a string value.</summary>
		public static void SetStringRegistryValue(string name, string value)
		{
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(ApplicationKey))
				k.SetValue(name, value, RegistryValueKind.String);
		}

		/// <summary>A stored string value, or null.</summary>
		public static string GetStringRegistryValue(string name)
		{
			using (RegistryKey k = Registry.CurrentUser.OpenSubKey(ApplicationKey))
				return k?.GetValue(name) as string;
		}

		/// <summary>Removes a value or sub-key of that name.</summary>
		public static void RemoveRegistryKey(string name)
		{
			using (RegistryKey k = Registry.CurrentUser.OpenSubKey(ApplicationKey, true))
			{
				if (k == null)
					return;
				k.DeleteValue(name, false);
				k.DeleteSubKeyTree(name, false);
			}
		}
	}
}
