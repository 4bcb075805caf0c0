/*
 * Three object scopes; OwnerFoil is value zero, the default.
 */
namespace Cad.CyCore.Controls
{
	public enum ObjectScopeType
	{
		OwnerFoil,
		AllFoils,
		ChosenFoils
	}
}
