/*
 * Pairs a BaseObject with a fixed integer index; the object can be replaced later, the index
 * cannot.
 */
namespace Cad.CyCore.Measurement;

/// <summary>
/// Obiekt i indeks obiektu BTEXT.
/// </summary>
public class BaseObjectAnchorPointIndex
{
	private BaseObject _obj;
	private readonly int _index;

	public BaseObjectAnchorPointIndex(BaseObject obj, int index)
	{
		_obj = obj;
		_index = index;
	}

	public BaseObject Obj
	{
		get => _obj;
		set => _obj = value;
	}

	public int Index => _index;
}
