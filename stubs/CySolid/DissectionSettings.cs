// Stands in for the settings of the solid modelling kernel's dissection into simple bodies (Cad.CySolid).
namespace Cad.CySolid
{
	/// <summary>How Solid.Dissect splits a solid.</summary>
	public class DissectionSettings
	{
	}
}
