/*
 * Orders base objects by ascending DrawingPriority, so lower priorities sort first. Arguments that
 * are not BaseObject are logged and rejected with an exception. Ties are passed on to the default
 * comparer.
 */
using System.Collections;

namespace Cad.CyCore
{
	/// <summary>
	/// This class is used to efficiently sort content parts according to
	/// their drawing oder.
	/// </summary>
	public class BaseObjectDrawingPriorityComparer : IComparer
	{
		public int Compare(object obj1, object obj2)
		{
			// Each argument is checked on its own, so a non-BaseObject in either position is
			// logged and then thrown.
			if (!(obj1 is BaseObject))
			{
				CyUtil.Logging.Log(this, "Compare", "The objects to compare must be of type 'BaseObject'", CyUtil.LoggingType.CYLOG_ERROR);
				throw new CyUtil.BaseArgumentException("The objects to compare must be of type 'BaseObject'");
			}
			if (!(obj2 is BaseObject))
			{
				CyUtil.Logging.Log(this, "Compare", "The objects to compare must be of type 'BaseObject'", CyUtil.LoggingType.CYLOG_ERROR);
				throw new CyUtil.BaseArgumentException("The objects to compare must be of type 'BaseObject'");
			}
			BaseObject baseObject1 = obj1 as BaseObject;;
			BaseObject baseObject2 = obj2 as BaseObject;;

			// Example: priorities 2 and 5 give -1, so the object with priority 2 sorts before the
			// one with 5.
			if (baseObject1.DrawingPriority < baseObject2.DrawingPriority)
				return -1;
			else if (baseObject1.DrawingPriority > baseObject2.DrawingPriority)
				return  1;

			// On equal priorities, Comparer.Default decides the order, which needs the objects to
			// supply their own ordering.
			return Comparer.Default.Compare(obj1, obj2);
		}
	}
}
