/*
 * Typed enumerator over PlugInData; MoveNext and Current let foreach use it.
 */
using Cad.CyCore.PlugIn;
using Cad.DalraVel;

namespace Cad.CyCore.Collections
{
	public interface IPlugInDataEnumerator
	{
    	PlugInData Current { get; }
		bool MoveNext();
		void Reset();
	}
}
