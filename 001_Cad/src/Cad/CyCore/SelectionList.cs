using Cad.CyCore.Collections;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyVisu.Public;

namespace Cad.CyCore
{
	/// <summary>
	/// Selection finding list object.
	/// </summary>
	public class SelectionList : SelectionCollList
	{
		//--- Constructor ---

		/// <summary>
		/// Initialize a new <see cref="SelectionList"/> object.
		/// </summary>
		public SelectionList()
		{
		}

		/// <summary>
		/// Initialize a new <see cref="SelectionList"/> object.
		/// </summary>
		/// <param name="point">In World of UU the point to wich all the distences are measured.</param>
		/// <param name="viewMapGeo">View map geometry to compute distences in screenpixels and all.</param>
		public SelectionList(Vector3 point, IViewMapGeo viewMapGeo)
		{
			// The constructor keeps the given vector by reference, while the BangPoint setter
			// stores a copy.
			bangPoint = point;
			viewMap = viewMapGeo;
		}

		//--- Public Properities ---

		/// <summary>
		/// Gets or sets the bang point for checking distences.
		/// </summary>
		public Vector3 BangPoint
		{
			get { return bangPoint; }
			set
			{
				// A copy is stored, so later changes to the caller's vector do not move the bang
				// point.
				if (value != null)
					bangPoint = new Vector3(value);
				else
					bangPoint = null;
			}
		}

		/// <summary>
		/// Gets or sets the view map.
		/// </summary>
		public IViewMapGeo ViewMap
		{
			get { return viewMap; }
			set { viewMap = value; }
		}

		//--- Public Methods ---

		/// <summary>
		/// Checks if a given <see cref="BaseObject"/> is contained in the <see cref="SelectionList"/>.
		/// </summary>
		/// <param name="baseObject">The <see cref="BaseObject"/> to be checked.</param>
		/// <returns>'true' if the baseObject is in the list, else return 'false'</returns>
		public bool Contains(IBaseObject baseObject)
		{
			foreach (Selection s in this)
			{
				// Compared by reference; the first matching entry ends the search.
				if (s.SelectedObject == baseObject)
				{
					return true;
				}
			}
			return false;
		}

		//--- Protected Fields ---

		protected Vector3 bangPoint;
		protected IViewMapGeo viewMap;
	}
}
