// Stands in for the solid lists of the solid modelling kernel (Cad.CySolid.Collections).
using System.Collections.Generic;
using Cad.CyVisu.Public;
using Cad.CyVisu.SceneGraph;

namespace Cad.CySolid.Collections
{
	/// <summary>A list of solids.</summary>
	public class SolidCollList : List<Solid>
	{
		/// <summary>A copy of the list and of each solid.</summary>
		public SolidCollList Copy()
		{
			SolidCollList l = new SolidCollList();
			foreach (Solid s in this)
				l.Add(new Solid(s));
			return l;
		}

		/// <summary>The bounds of all solids.</summary>
		public IBounds GetBounds()
		{
			BoundingBox b = new BoundingBox();
			foreach (Solid s in this)
				b.Add(s.GetBounds());
			return b;
		}
	}
}
