using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of BaseProperties.
	/// </summary>
	[Serializable]
	public class BasePropertiesCollList : CollList<BaseProperties>, IBasePropertiesList
	{
		public new IBasePropertiesEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IBasePropertiesEnumerator
		{
			public TypedEnumerator(BasePropertiesCollList list) : base(list)
			{
			}
		}
	}
}
