/*
 * Hook shapes with explicit values, Square as 0 and Circle as 1.
 */
namespace Cad.CyCore.Settings
{
	public enum HookType
	{
		Square = 0,
    Circle = 1,

	}

}
