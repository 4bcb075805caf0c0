/*
 * Top-view 2D view manager that passes construction and deserialization straight to ViewMan2D, and
 * adds a clone with a fresh identifier and an overridable per-object fill hook.
 */
using System;

using Brivelin.CyMath;

using Brivelin.CyCore.Hatchures;



namespace Brivelin.CyCore {
[Serializable]
public class ViewManTopView : ViewMan2D {


	public ViewManTopView(Document doc, Matrix4 viewTrans) : base(doc, viewTrans) { }

	public ViewManTopView(ViewManTopView source) : base(source) { /* Empty on purpose! */ }

	protected ViewManTopView (System.Runtime.Serialization.SerializationInfo a, System.Runtime.Serialization.StreamingContext b) : base(a, b) { 
		/* Empty on purpose! */
	}



	public override object Clone()
	{
		ViewManTopView ms = new ViewManTopView(this);
		// Replaces whatever viewManGuid the copy constructor set, so the clone and its source
		// carry different identifiers.
		ms.viewManGuid = Guid.NewGuid();
		return ms;
	}

	/// <summary>
	/// The default has no fill settings and returns null, so callers must handle null; subclasses
	/// can override it.
	/// </summary>
	public virtual HatchFillProperties GetFillProperties(BaseObject baseObject) {
		return null;
	}
}

} /* namespace end */
