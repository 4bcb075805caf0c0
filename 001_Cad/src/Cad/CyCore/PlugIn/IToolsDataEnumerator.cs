/*
 * Typed enumerator over ToolsData; MoveNext and Current let foreach use it.
 */
using Cad.MiveTro.PlugIn;
namespace Cad.CyCore.PlugIn
{
	public interface IToolsDataEnumerator
	{
    	ToolsData Current { get; }
		bool MoveNext();
		void Reset();
	}
}
