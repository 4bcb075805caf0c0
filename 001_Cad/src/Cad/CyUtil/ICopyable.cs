namespace Cad.CyUtil
{
	/// <summary>An object that copies its values onto another of its type.</summary>
	public interface ICopyable<T>
	{
		void CopyValuesTo(T destination);
	}
}
