using System;
using System.Runtime.Serialization;
using Cad.CyMath;
using Cad.CyCore.Hatchures;

namespace Cad.CyCore {
	/// <summary>
	///		Manager for the 2D top view
	/// </summary>
	[Serializable]
	public class ViewManTopView : ViewMan2D {
		/// <summary>
		///		Constructs a ViewManTopView
		/// </summary>
		/// <param name="doc">Document shown by this view</param>
		/// <param name="viewTrans">Matrix for scaling and translating</param>
		public ViewManTopView(Document doc,Matrix4 viewTrans) : base(doc,viewTrans){
		}
		/// <summary>
		///		Copy constructor (primarily used for cloning ViewManTopView)
		/// </summary>
		/// <param name="source">Viewman to clone</param>
		public ViewManTopView(ViewManTopView source):base((ViewMan2D)source){
		}

		/// <summary>
		/// Deserialization constructor; all saved state is restored by the base class.
		/// </summary>
		protected ViewManTopView(SerializationInfo info,StreamingContext c) : base(info, c){
		}
		/// <summary>
		///		Clone a ViewManTopView
		/// </summary>
		/// <returns>A copy of this ViewManTopView with a new identity</returns>
		public override System.Object Clone() {
			ViewManTopView v=new ViewManTopView(this);
			// The copy constructor keeps the source's identity, so a fresh Guid is assigned here
			// to keep the clone distinct from the original.
			v.viewManGuid=System.Guid.NewGuid();
			return v;
		}
		/// <summary>
		///		Gets the object of a fill property
		/// </summary>
		/// <param name="baseObject"></param>
		/// <returns>Always null</returns>
		public virtual HatchFillProperties GetFillProperties(BaseObject baseObject){
			// Top views supply no fill properties of their own, so callers must handle a null
			// result.
			return null;
		}
	}
}
