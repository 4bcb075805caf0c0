namespace Cad.CyUtil
{
	/// <summary>The one instance of a type, created on first use.</summary>
	public static class Singleton<T> where T : class, new()
	{
		private static T instance;
		private static readonly object sync = new object();

		public static T Instance
		{
			get
			{
				lock (sync)
					return instance ?? (instance = new T());
			}
		}
	}
}
