using System;
using Cad.CyUtil;

namespace Cad.CyCore
{
	/// <summary>
	/// Selection item object.
	/// </summary>
	public class Selection : IComparable
	{
		//--- Constructor ---
		/// <summary>
		/// Initializes a <see cref="Selection"/> object.
		/// </summary>
		/// <param name="baseObject">The <see cref="BaseObject"/> that was hit.</param>
		/// <param name="distance">The <see cref="BaseObject"/> distance.</param>
		public Selection(BaseObject baseObject, double distance)
		{
			baseObj = baseObject;
			dist = distance;
		}

		/// <summary>
		/// Initializes a <see cref="Selection"/> object of an object selected without a hit, at distance 0.
		/// </summary>
		public Selection(BaseObject baseObject) : this(baseObject, 0.0)
		{
		}

		//--- Public Properities ---

		/// <summary>
		/// Gets or sets the distance to the hit point.
		/// </summary>
		public double Distance
		{
			get { return dist; }
			set { dist = value; }
		}

		/// <summary>
		/// Gets or sets the hit <see cref="BaseObject"/>.
		/// </summary>
		public BaseObject SelectedObject
		{
			get { return baseObj; }
			set { baseObj = value; }
		}

		//--- Public Methods ---

		/// <summary>
		/// Implements the <see cref="IComparable"/> interface.
		/// </summary>
		/// <param name="obj">The <see cref="Selection"/> object to be compared.</param>
		/// <returns>Zero if the two instances are equal; -1 if this instance precedes the given object; +1 if the given object precedes this instance.</returns>
		/// <exception cref="BaseArgumentException">Thrown if <paramref name="obj"/> is not of type <see cref="Selection"/>.</exception>
		public int CompareTo(object obj)
		{
			if(obj is Selection)
			{
				Selection other = (Selection)obj;
				// Orders by distance only, so sorting puts the closest hit first; equal distances
				// compare as equal.
				return dist.CompareTo(other.dist);
			}
			// Null and other types both throw, where IComparable usually sorts null first.
			throw new BaseArgumentException("object is not a Selection-instance");
		}

		//--- Private Fields ---

		private BaseObject baseObj;
		private double dist;
	}
}
